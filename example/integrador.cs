// The integrator's part, and no more: reads the request file, creates the plugin through
// IPluginSolucao, calls the operation and prints the reply.
// Usage: integrador.exe OPERATION REQUEST.xml URL [certificate.pfx password]
//        integrador.exe Versao | RetornaURLs
using System;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Xml.Serialization;
using nfsecomum;
using nfsetipos;
using plugins;

namespace integrador
{
    /// <summary>
    /// Runs a single plugin operation from the command line and prints its reply to standard
    /// output.
    /// </summary>
    class Programa
    {
        /// <summary>
        /// Deserializes the whole file as T with a new XmlSerializer. The root element has to match
        /// T's name and XmlRoot namespace, or Deserialize throws and Main reports the error with
        /// exit code 1.
        /// </summary>
        static T Le<T>(string arquivo)
        {
            using (Stream s = File.OpenRead(arquivo))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(s);
            }
        }

        /// <summary>
        /// Exit codes: 0 when the operation ran and its reply was printed, 1 when anything inside
        /// the try threw, and 2 for an unknown or missing operation.
        /// </summary>
        static int Main(string[] args)
        {
            IPluginSolucao plugin = new plugin_castanhal203();
            string resposta = "";
            try
            {
                // The certificate is built only when a fifth argument, the password, is present;
                // with four arguments it stays null. Because it loads before the switch, a bad
                // .pfx or password fails even Versao, with code 1.
                X509Certificate2 certificado = args.Length > 4 ? new X509Certificate2(args[3], args[4]) : null;
                // With no arguments this selects "", which falls to the usage message.
                switch (args.Length > 0 ? args[0] : "")
                {
                    case "Versao":
                        plugin.Versao(ref resposta);
                        break;
                    case "RetornaURLs":
                        string homologacao = "";
                        plugin.RetornaURLs(ref resposta, ref homologacao);
                        // Prints both URLs on two labelled lines.
                        resposta = "producao: " + resposta + Environment.NewLine + "homologacao: " + homologacao;
                        break;
                    case "EnviarLoteRps":
                        // args[1] and args[2] are read only in these cases; if either is missing,
                        // IndexOutOfRangeException is caught below and the exit code is 1.
                        plugin.BeltaroEnviarLoteRps(Le<BeltaroEnviarLoteRpsEnvio>(args[1]), args[2], certificado, ref resposta);
                        break;
                    case "EnviarLoteRpsSincrono":
                        // Passes 3 as tentativas and 5 as intervalo.
                        plugin.BeltaroEnviarLoteRpsSincrono(Le<BeltaroEnviarLoteRpsEnvio>(args[1]), args[2], certificado, 3, 5, ref resposta);
                        break;
                    case "ConsultarLoteRps":
                        plugin.BeltaroConsultarLoteRps(Le<BeltaroConsultarLoteRpsEnvio>(args[1]), args[2], certificado, ref resposta);
                        break;
                    case "ConsultarNfseRps":
                        plugin.BeltaroConsultarNfseRps(Le<BeltaroConsultarNfseRpsEnvio>(args[1]), args[2], certificado, ref resposta);
                        break;
                    case "ConsultarNfse":
                        plugin.BeltaroConsultarNfse(Le<BeltaroConsultarNfseEnvio>(args[1]), args[2], certificado, ref resposta);
                        break;
                    case "CancelarNfse":
                        plugin.BeltaroCancelarNfse(Le<BeltaroCancelarNfseEnvio>(args[1]), args[2], certificado, ref resposta);
                        break;
                    default:
                        Console.Error.WriteLine("uso: integrador.exe OPERACAO PEDIDO.xml URL [certificado.pfx senha]");
                        return 2;
                }
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("erro: " + ex.Message);
                return 1;
            }
            Console.WriteLine(resposta);
            return 0;
        }
    }
}
