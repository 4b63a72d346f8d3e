using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Xml;
using System.Xml.Schema;

// Routines shared by the integrator's plugins.
namespace Funcoes
{
    public static class Log
    {
        private static readonly object trava = new object();

        /// <summary>
        /// Appends the line, with date and time, to the integrator's log file beside the program.
        /// </summary>
        public static void WriteLine(string linha)
        {
            lock (trava)
            {
                File.AppendAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "integrador.log"), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + linha + Environment.NewLine);
            }
        }
    }

    public static class Rotinas
    {
        /// <summary>
        /// ABRASF reply of the operation with one message saying it is not implemented.
        /// </summary>
        public static string OperacaoNaoImplementada(string operacao)
        {
            return "<" + operacao + "Resposta xmlns=\"http://www.abrasf.org.br/nfse.xsd\"><ListaMensagemRetorno><MensagemRetorno><Codigo>E900</Codigo><Mensagem>Operação " + operacao + " não implementada para este município</Mensagem><Correcao>Utilize outra operação disponível para o município.</Correcao></MensagemRetorno></ListaMensagemRetorno></" + operacao + "Resposta>";
        }
    }

    public static class FunGenericas
    {
        /// <summary>
        /// Folder of the plugin's dll (CodeBase, not Location, which points at a shadow copy).
        /// </summary>
        internal static string PastaPlugin()
        {
            return Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath);
        }

        /// <summary>
        /// Value of the key for the company's CPF/CNPJ in configurador.xml beside the plugin, or ""
        /// when the file, the company or the key is absent.
        /// </summary>
        public static string BuscaComplementosConfigurador(string cpfCnpj, string chave)
        {
            string arquivo = Path.Combine(PastaPlugin(), "configurador.xml");
            if (!File.Exists(arquivo)) return "";
            XmlDocument doc = new XmlDocument();
            doc.Load(arquivo);
            foreach (XmlElement empresa in doc.GetElementsByTagName("empresa"))
            {
                if (empresa.GetAttribute("cpfCnpj") != cpfCnpj) continue;
                XmlNodeList valor = empresa.GetElementsByTagName(chave);
                return valor.Count > 0 ? valor[0].InnerText : "";
            }
            return "";
        }
    }

    public static class ValidadorXml
    {
        /// <summary>
        /// Validates the document against the schema file beside the plugin. The first error is
        /// thrown with the schema's message.
        /// </summary>
        public static void ValidaXML(string ns, string arquivoXsd, XmlDocument doc)
        {
            doc.Schemas = new XmlSchemaSet();
            doc.Schemas.Add(ns, Path.Combine(FunGenericas.PastaPlugin(), arquivoXsd));
            doc.Validate((sender, e) => { throw new XmlSchemaValidationException(e.Message); });
        }
    }

    public static class AssinadorXml
    {
        /// <summary>
        /// Signs the element named tag, referenced by its atributoId attribute (Id when null). The
        /// Signature goes right after the element, or into tagPai when one is named.
        /// </summary>
        public static void AssinaXML(X509Certificate2 certificado, string tag, string atributoId, string tagPai, ref XmlDocument doc)
        {
            XmlElement elemento = (XmlElement)doc.GetElementsByTagName(tag)[0];

            SignedXml assinador = new SignedXml(doc);
            assinador.SigningKey = certificado.PrivateKey;
            assinador.SignedInfo.SignatureMethod = SignedXml.XmlDsigRSASHA1Url;

            Reference referencia = new Reference("#" + elemento.GetAttribute(atributoId ?? "Id"));
            referencia.DigestMethod = SignedXml.XmlDsigSHA1Url;
            referencia.AddTransform(new XmlDsigEnvelopedSignatureTransform());
            referencia.AddTransform(new XmlDsigC14NTransform());
            assinador.AddReference(referencia);

            KeyInfo keyInfo = new KeyInfo();
            keyInfo.AddClause(new KeyInfoX509Data(certificado));
            assinador.KeyInfo = keyInfo;
            assinador.ComputeSignature();

            XmlElement assinatura = (XmlElement)doc.ImportNode(assinador.GetXml(), true);
            if (tagPai != null)
            {
                doc.GetElementsByTagName(tagPai)[0].AppendChild(assinatura);
            }
            else
            {
                elemento.ParentNode.InsertAfter(assinatura, elemento);
            }
        }
    }
}
