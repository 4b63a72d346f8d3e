/*
 * Checks how plugin_castanhal203 converts and sends ABRASF 2.03 lot and query requests, using XML
 * fixtures kept beside the test assembly. Each test deserializes a fixture and runs it through the
 * plugin. It then serializes the result back into an XmlDocument and checks elements by tag name.
 * The tests cover child order, conditional values, lot and RPS numbering driven by
 * configurador.xml, the LoteRps signature, and schema validation before sending. One test rewrites
 * the shared configurador.xml and restores it in finally, which is why parallel runs are disabled.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Funcoes;
using nfsetipos;
using plugins;
using Xunit;

// The tests change configurador.xml beside the plugin: one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class PluginTests
{
    /// <summary>
    /// All fixtures, the certificate and configurador.xml are resolved against this base directory,
    /// so they must be copied to the build output.
    /// </summary>
    static readonly string pasta = AppDomain.CurrentDomain.BaseDirectory;

    /// <summary>
    /// The using block disposes the stream even when deserialization throws, which happens if the
    /// file's root does not match T's mapping.
    /// </summary>
    public static T Le<T>(string arquivo)
    {
        using (Stream s = File.OpenRead(Path.Combine(pasta, arquivo)))
        {
            return (T)new XmlSerializer(typeof(T)).Deserialize(s);
        }
    }

    public static X509Certificate2 Certificado()
    {
        return new X509Certificate2(Path.Combine(pasta, "certificado_teste.pfx"), "1234");
    }

    /// <summary>
    /// The stream is rewound after Serialize; otherwise Load would read from the end and find no
    /// root element.
    /// </summary>
    static XmlDocument Serializa(object o)
    {
        MemoryStream ms = new MemoryStream();
        new XmlSerializer(o.GetType()).Serialize(ms, o);
        ms.Position = 0;
        XmlDocument doc = new XmlDocument();
        doc.Load(ms);
        return doc;
    }

    static XmlDocument LoteConvertido(BeltaroEnviarLoteRpsEnvio envio)
    {
        return Serializa(new plugin_castanhal203().ConverteEnviarLoteRpsEnvio(envio));
    }

    /// <summary>
    /// Searches the whole document in document order and returns null when fewer than i+1 matches
    /// exist, so a test can assert that an element was left out. For example, Texto(doc, "Uf", 1)
    /// reads the second Uf.
    /// </summary>
    static string Texto(XmlDocument doc, string tag, int i = 0)
    {
        XmlNodeList nos = doc.GetElementsByTagName(tag);
        return i < nos.Count ? nos[i].InnerText : null;
    }

    // ABRASF 2.03 order of each complex element's children (Rps covers both of its shapes).
    static readonly Dictionary<string, string> ordem = new Dictionary<string, string>
    {
        { "EnviarLoteRpsEnvio", "LoteRps" },
        { "LoteRps", "NumeroLote CpfCnpj InscricaoMunicipal QuantidadeRps ListaRps" },
        { "ListaRps", "Rps" },
        { "Rps", "InfDeclaracaoPrestacaoServico IdentificacaoRps DataEmissao Status RpsSubstituido" },
        { "InfDeclaracaoPrestacaoServico", "Rps Competencia Servico Prestador Tomador Intermediario ConstrucaoCivil RegimeEspecialTributacao OptanteSimplesNacional IncentivoFiscal" },
        { "IdentificacaoRps", "Numero Serie Tipo" },
        { "Servico", "Valores IssRetido ResponsavelRetencao ItemListaServico CodigoCnae CodigoTributacaoMunicipio CodigoNbs Discriminacao CodigoMunicipio CodigoPais ExigibilidadeISS MunicipioIncidencia NumeroProcesso" },
        { "Valores", "ValorServicos ValorDeducoes ValorPis ValorCofins ValorInss ValorIr ValorCsll OutrasRetencoes ValTotTributos ValorIss Aliquota DescontoIncondicionado DescontoCondicionado" },
        { "Prestador", "CpfCnpj InscricaoMunicipal" },
        { "Tomador", "IdentificacaoTomador NifTomador RazaoSocial Endereco Contato" },
        { "IdentificacaoTomador", "CpfCnpj InscricaoMunicipal" },
        { "Endereco", "Endereco Numero Complemento Bairro CodigoMunicipio Uf CodigoPais Cep" },
        { "Contato", "Telefone Email" },
        { "CpfCnpj", "Cpf Cnpj" },
    };

    [Fact]
    public void LoteDeDoisRpsSegueAOrdemAbrasf()
    {
        XmlDocument doc = LoteConvertido(Le<BeltaroEnviarLoteRpsEnvio>("EnviarLoteRps.xml"));

        Assert.Equal(2, doc.GetElementsByTagName("InfDeclaracaoPrestacaoServico").Count);
        // Every child is mapped to its index in ordem's list for its parent. A -1 means the child
        // is not allowed there, and a sorted list means the order is kept. Gaps for omitted
        // optional children pass, and so do repeats such as two Rps (0, 0). Valores holding
        // ValorServicos, ValorIss and Aliquota gives 0, 9, 10.
        foreach (XmlElement e in doc.GetElementsByTagName("*"))
        {
            List<XmlElement> filhos = e.ChildNodes.OfType<XmlElement>().ToList();
            if (filhos.Count == 0) continue;
            // A parent missing from ordem makes the indexer throw KeyNotFoundException, which
            // fails the test. Text-only elements were already skipped above.
            List<string> esperado = ordem[e.LocalName].Split(' ').ToList();
            List<int> posicoes = filhos.Select(f => esperado.IndexOf(f.LocalName)).ToList();
            Assert.DoesNotContain(-1, posicoes);
            Assert.Equal(posicoes.OrderBy(p => p), posicoes);
        }
        Assert.Equal("2026-12-14", Texto(doc, "Competencia"));
        Assert.Equal("17.01", Texto(doc, "ItemListaServico"));
        Assert.Equal("PA", Texto(doc, "Uf", 1));
        Assert.Equal("12345678909", Texto(doc, "Cpf"));
    }

    [Fact]
    public void IssRetido2DeixaValorIssEAliquotaDeFora()
    {
        XmlDocument doc = LoteConvertido(Le<BeltaroEnviarLoteRpsEnvio>("EnviarLoteRps.xml"));
        XmlNodeList valores = doc.GetElementsByTagName("Valores");

        // Valores[0] belongs to the first converted RPS and Valores[1] to the second. Only the
        // first is expected to carry ValorIss and Aliquota.
        Assert.Equal("50.00", ((XmlElement)valores[0]).GetElementsByTagName("ValorIss")[0].InnerText);
        Assert.Equal(1, ((XmlElement)valores[0]).GetElementsByTagName("Aliquota").Count);
        Assert.Equal(0, ((XmlElement)valores[1]).GetElementsByTagName("ValorIss").Count);
        Assert.Equal(0, ((XmlElement)valores[1]).GetElementsByTagName("Aliquota").Count);
    }

    [Fact]
    public void MunicipioIncidenciaSoParaExigibilidade1_6_7()
    {
        BeltaroEnviarLoteRpsEnvio envio = Le<BeltaroEnviarLoteRpsEnvio>("EnviarLoteRps.xml");
        // The same envio is mutated on each pass, and only the first RPS changes. Texto returns
        // the first MunicipioIncidencia anywhere, so for 2, 3 and 5 the second RPS must not emit
        // one either.
        foreach (sbyte exigibilidade in new sbyte[] { 1, 2, 3, 5, 6, 7 })
        {
            envio.EnviarLoteRpsEnvio.LoteRps.ListaRps[0].InfDeclaracaoPrestacaoServico.Servico.ExigibilidadeISS = exigibilidade;
            XmlDocument doc = LoteConvertido(envio);
            bool enviado = exigibilidade == 1 || exigibilidade == 6 || exigibilidade == 7;
            Assert.Equal(enviado ? "1502400" : null, Texto(doc, "MunicipioIncidencia"));
        }
    }

    [Fact]
    public void ConfiguradorSimCompletaNumerosDeLoteERps()
    {
        string configurador = Path.Combine(pasta, "configurador.xml");
        string original = File.ReadAllText(configurador);
        try
        {
            // Adds an empresa entry for this CNPJ with both padding flags set. The file's original
            // text stays in memory for the restore in finally.
            File.WriteAllText(configurador, original.Replace("</configurador>", "<empresa cpfCnpj=\"99888777000166\"><loteABRASF>sim</loteABRASF><rpsABRASF>sim</rpsABRASF></empresa></configurador>"));
            BeltaroEnviarLoteRpsEnvio envio = Le<BeltaroEnviarLoteRpsEnvio>("EnviarLoteRps.xml");
            string ano = DateTime.Now.Year.ToString();

            // The lot's CpfCnpj does not yet match the added entry, so the number is expected to
            // stay 1.
            XmlDocument semPadrao = LoteConvertido(envio);
            Assert.Equal("1", Texto(semPadrao, "NumeroLote"));

            envio.EnviarLoteRpsEnvio.LoteRps.CpfCnpj.Item = "99888777000166";
            XmlDocument padrao = LoteConvertido(envio);
            // The expected form is the current year followed by an 11-digit zero-padded number, so
            // lot 1 becomes the year plus 00000000001. The second RPS's first IdentificacaoRps
            // child is checked the same way.
            Assert.Equal(ano + "00000000001", Texto(padrao, "NumeroLote"));
            Assert.Equal(ano + "00000000102", padrao.GetElementsByTagName("IdentificacaoRps")[1].FirstChild.InnerText);
        }
        finally
        {
            File.WriteAllText(configurador, original);
        }
    }

    [Fact]
    public void AssinaturaDoLoteConfereEFalhaSeOLoteMuda()
    {
        XmlDocument doc = LoteConvertido(Le<BeltaroEnviarLoteRpsEnvio>("EnviarLoteRps.xml"));
        // Signs the LoteRps element with the test certificate. doc is passed by ref.
        AssinadorXml.AssinaXML(Certificado(), "LoteRps", null, null, ref doc);

        XmlElement assinatura = (XmlElement)doc.GetElementsByTagName("Signature", SignedXml.XmlDsigNamespaceUrl)[0];
        // The Signature must sit as the sibling directly after LoteRps.
        Assert.Equal("LoteRps", assinatura.PreviousSibling.LocalName);
        SignedXml conferidor = new SignedXml(doc);
        conferidor.LoadXml(assinatura);
        Assert.True(conferidor.CheckSignature());

        // Changing a signed value must make CheckSignature fail, which shows the reference covers
        // the lot's content.
        doc.GetElementsByTagName("NumeroLote")[0].InnerText = "2";
        conferidor = new SignedXml(doc);
        conferidor.LoadXml(assinatura);
        Assert.False(conferidor.CheckSignature());
    }

    [Fact]
    public void ConsultaPorRpsInvalidaFalhaNoEsquemaAntesDeEnviar()
    {
        BeltaroConsultarNfseRpsEnvio envio = Le<BeltaroConsultarNfseRpsEnvio>("ConsultarNfseRps.xml");
        // A 13-digit value must be rejected by the schema before any request is made.
        envio.ConsultarNfseRpsEnvio.Prestador.CpfCnpj.Item = "1122233300018";
        string resposta = "";
        // Nothing listens on that port: a transport failure would not be a schema error.
        Assert.Throws<XmlSchemaValidationException>(() => new plugin_castanhal203().BeltaroConsultarNfseRps(envio, "http://localhost:9/", null, ref resposta));

        envio = Le<BeltaroConsultarNfseRpsEnvio>("ConsultarNfseRps.xml");
        // An empty Numero must fail the schema in the same way.
        envio.ConsultarNfseRpsEnvio.IdentificacaoRps.Numero = "";
        Assert.Throws<XmlSchemaValidationException>(() => new plugin_castanhal203().BeltaroConsultarNfseRps(envio, "http://localhost:9/", null, ref resposta));
    }
}
