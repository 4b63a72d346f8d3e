/*
 * Adapts the program's generic NFS-e requests to the nfse_castanhal203 schema classes, sends them
 * as SOAP over HTTP, and returns the municipal reply as ABRASF-style XML text through a ref
 * string. Each implemented Beltaro operation follows one path. A Converte method builds the schema
 * object, and XmlSerializer writes it to memory. String replacements then adjust the declaration
 * and root, and lot and cancellation requests are signed when a certificate is given. Transmite
 * renames the root, wraps the envelope and posts it. Replies are searched by tag name across
 * namespaces and rebuilt by string concatenation; parsing failures are answered as E99.
 */
using System;
using System.Text;
using System.IO;
using System.Xml.Serialization;
using System.Xml;
using System.Xml.Schema;
using nfsecomum;
using nfsetipos;
using nfse_castanhal203;
using System.Net;
using System.Net.Security;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using Funcoes;

namespace plugins
{
    /// <summary>
    /// Each public Beltaro method receives the generic request, the endpoint URL and an optional
    /// client certificate, and reports its result only by assigning the ref resposta string. None
    /// returns a value. The conversion methods build fresh objects from their argument; of them,
    /// only ConverteEnviarLoteRpsResposta writes instance state, the protocolo field.
    /// </summary>
    public class plugin_castanhal203 : IPluginSolucao
        {
        /// <summary>
        /// Version string reported to the host through Versao. It is distinct from VERSAO, which
        /// only appears in log lines.
        /// </summary>
        private const string VERSAONOVA = "4";
        /// <summary>
        /// Appended to the first log line of each Beltaro operation, so each logged call carries
        /// this label.
        /// </summary>
        private const string VERSAO = "v4 27/10/2023";
        /// <summary>
        /// Fixed header fragment declaring layout version 2.03, the same version the conversion
        /// methods write into LoteRps and Nfse.
        /// </summary>
        private const string CABECALHO = "<cabecalho versao=\"2.03\"><versaoDados>2.03</versaoDados></cabecalho>";

       /// <summary>
       /// Last Protocolo value seen by ConverteEnviarLoteRpsResposta. It is overwritten by each
       /// conversion that contains a Protocolo item and is shared by all calls on the same plugin
       /// instance.
       /// </summary>
       private string protocolo;


       /// <summary>
       /// Reports VERSAONOVA through the ref argument; the value versao held before the call is
       /// ignored.
       /// </summary>
       public  void Versao(ref string  versao)
        {
            versao = VERSAONOVA;
        }
       /// <summary>
       /// Overwrites both ref arguments with fixed WSDL endpoints that use plain http on port 8080.
       /// Transmite attaches the client certificate only to URLs starting with https, so a request
       /// sent to either endpoint goes without it. The lot and cancellation payloads are still
       /// signed when a certificate is given.
       /// </summary>
       public void RetornaURLs(ref string producao, ref string homologacao)
       {
           producao = "http://sefin.MUNICIPIO.UF.gov.br:8080/erp-prefeitura-ejb/nfse?wsdl";
           homologacao = "http://MUNICIPIO.homologacao.isaneto.com.br:8080/erp-prefeitura-ejb/nfse?wsdl";
       }
        //---------------------------------------------------------------------------

        static bool ValidaCertificado(object sender, X509Certificate certificate,
                              X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            // Matches the RemoteCertificateValidationCallback signature. It logs the server
            // certificate's subject and accepts the TLS connection only when SslPolicyErrors
            // reports no problem, so a name mismatch or an untrusted chain rejects it.
            Log.WriteLine("Validando certificado: " + certificate.GetName());
            return sslPolicyErrors == SslPolicyErrors.None;

        }

        /// <summary>
        /// Sends a lot of RPS and reports either the lot number, receipt time and protocol, or the
        /// service's error messages. Conversion, serialization, signing and the HTTP call run
        /// outside the try block, so their exceptions reach the caller. Only reading the reply and
        /// building resposta fall back to the fixed E99 answer.
        /// </summary>
        public void BeltaroEnviarLoteRps(BeltaroEnviarLoteRpsEnvio envio, String url, X509Certificate2 certificado, ref string resposta)
        {
            Log.WriteLine("plugin_castanhal203 BeltaroEnviarLoteRps " + VERSAO);

            // The conversion applies the configurator's loteABRASF and rpsABRASF options, so the
            // lot and RPS numbers sent can differ from those in envio.
            nfse_castanhal203.EnviarLoteRpsEnvio enviarLoteRpsEnvio = ConverteEnviarLoteRpsEnvio(envio);

            // The initial capacity is 512000 bytes. A MemoryStream created with a capacity rather
            // than a fixed buffer grows past it if a large lot needs more room.
            Stream stmXml = new MemoryStream(512000);
            XmlSerializer serializer = new XmlSerializer(typeof(nfse_castanhal203.EnviarLoteRpsEnvio));

            // XmlSerializer adds xsd and xsi namespace declarations to the root and writes its own
            // XML declaration. The two Replace calls below change the text only if it appears
            // exactly as they spell it, attribute order included.
            serializer.Serialize(stmXml, enviarLoteRpsEnvio);
            // Rewinds before copying; without the Seek, Read would start at the end of the written
            // data and return no bytes. The whole stream is then read in one call into an array
            // sized to its length.
            stmXml.Seek(0, SeekOrigin.Begin);
            byte[] arrbtXML = new byte[stmXml.Length];
            stmXml.Read(arrbtXML, 0, (int)stmXml.Length);
            // Decoded as UTF-8, the encoding the serializer uses when none is given.
            string xml = UTF8Encoding.UTF8.GetString(arrbtXML);
            // Replaces the declaration with one stating UTF-8 and standalone. Transmite later
            // strips this exact form before placing the XML inside the SOAP body.
            xml = xml.Replace("<?xml version=\"1.0\"?>", "<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>");
            // Swaps the serializer's root start tag for one that drops the xsd and xsi
            // declarations and binds the ns2 prefix to the XML-signature namespace. If spacing or
            // attribute order differs, nothing is replaced. Transmite's RecepcionarLoteRps branch
            // also accepts the serializer's original form.
            xml = xml.Replace("<EnviarLoteRpsEnvio xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns=\"http://www.abrasf.org.br/nfse.xsd\">", "<EnviarLoteRpsEnvio xmlns=\"http://www.abrasf.org.br/nfse.xsd\" xmlns:ns2=\"http://www.w3.org/2000/09/xmldsig#\">");

            Log.WriteLine("ENVIO convertido" + Environment.NewLine + xml);
            XmlDocument xmlDoc = new XmlDocument();
            // Parsing produces the DOM that AssinaXML works on, and malformed serializer output
            // throws here, before anything is sent.
            xmlDoc.LoadXml(xml);

            // Without a certificate the lot is sent unsigned and nothing about a certificate is
            // logged.
            if (certificado != null)
            {
                Log.WriteLine("certificado versao:" + certificado.Version);
                Log.WriteLine("certificado expira:" + certificado.GetExpirationDateString());
                // Signs the LoteRps element inside the DOM. Because xmlDoc is passed by ref, it
                // carries the signature afterwards.
                AssinadorXml.AssinaXML(certificado, "LoteRps", null, null, ref xmlDoc);
            }

            // Re-reads the text from the DOM even when nothing was signed, so the document sent is
            // the re-serialized one. Its rewritten declaration is still at the head for Transmite
            // to strip.
            xml = xmlDoc.OuterXml;

            Log.WriteLine("ENVIO assinado" + Environment.NewLine + xml);

            string retorno = "";

            // Outside the try: a WebException from an HTTP error status or a network failure
            // propagates to the caller instead of producing the E99 answer.
            retorno = Transmite(url, certificado, "RecepcionarLoteRps", xml);

            Log.WriteLine("RESPOSTA" + Environment.NewLine + retorno);

            // The node lists are declared before the try so every branch inside it can read them.
            // They stay null only when LoadXml throws, and then only the catch runs.
            XmlDocument xmlDocResposta = new XmlDocument();
            XmlNodeList xmlProtocolo = null;
            XmlNodeList xmlLote = null;
            XmlNodeList xmlData = null;
            XmlNodeList xmlFalha = null;
            XmlNodeList xmlErrorCode = null;
            XmlNodeList xmlErrorDesc = null;
            XmlNodeList correcao = null;

            try
            {

                // The reply is the whole SOAP envelope. Passing "*" as the namespace matches
                // elements by local name in any namespace, so the envelope and any prefixes do not
                // affect the lookups below.
                xmlDocResposta.LoadXml(retorno);
                xmlProtocolo = xmlDocResposta.GetElementsByTagName("Protocolo", "*");
                xmlLote = xmlDocResposta.GetElementsByTagName("NumeroLote", "*");
                xmlData = xmlDocResposta.GetElementsByTagName("DataRecebimento", "*");
                xmlFalha = xmlDocResposta.GetElementsByTagName("MensagemRetorno", "*");
                xmlErrorCode = xmlDocResposta.GetElementsByTagName("Codigo", "*");
                xmlErrorDesc = xmlDocResposta.GetElementsByTagName("Mensagem", "*");
                // If neither message branch applies, the success answer takes the first
                // NumeroLote, DataRecebimento and Protocolo. An XmlNodeList indexer returns null
                // past its end, so a reply missing any of them fails on InnerText and lands in the
                // catch.
                correcao = xmlDocResposta.GetElementsByTagName("Correcao", "*");

                // The presence of any Codigo element is treated as an error reply. Only the first
                // code, message and correction are copied; Correcao is optional.
                if ((xmlErrorCode != null) && (xmlErrorCode.Count > 0))
                {
                    // Mensagem is read at index 0 without a count check, so a Codigo with no
                    // Mensagem anywhere ends in the catch. Only the first message is reported,
                    // even when the reply lists several.
                    resposta = "<EnviarLoteRpsResposta xmlns=\"http://www.abrasf.org.br/nfse.xsd\"><ListaMensagemRetorno><MensagemRetorno><Codigo>" + xmlErrorCode[0].InnerText + "</Codigo><Mensagem>" + xmlErrorDesc[0].InnerText + "</Mensagem>" + (correcao.Count > 0 ? "<Correcao>" + correcao[0].InnerText + "</Correcao>" : "") + "</MensagemRetorno></ListaMensagemRetorno></EnviarLoteRpsResposta>";
                }
                else
                    if ((xmlFalha != null) && (xmlFalha.Count > 0) && (xmlProtocolo != null) && (xmlProtocolo.Count > 0))
                    {
                        xmlFalha = xmlDocResposta.GetElementsByTagName("MensagemRetorno", "*");
                        retorno = "";
                        // Each MensagemRetorno becomes one entry, in document order, and all of
                        // them are wrapped in a single ListaMensagemRetorno.
                        foreach (XmlNode elemento in xmlFalha)
                        {
                            retorno += "<MensagemRetorno><Codigo>" + elemento.ChildNodes.Item(0).InnerText + "</Codigo><Mensagem>" + elemento.ChildNodes.Item(1).InnerText + "</Mensagem><Correcao>" + elemento.ChildNodes.Item(2).InnerText + "</Correcao></MensagemRetorno>";
                        }
                        resposta = "<EnviarLoteRpsResposta xmlns=\"http://www.abrasf.org.br/nfse.xsd\"><ListaMensagemRetorno>" + retorno + "</ListaMensagemRetorno></EnviarLoteRpsResposta>";
                    }
                    else
                        resposta = "<EnviarLoteRpsResposta xmlns=\"http://www.abrasf.org.br/nfse.xsd\"><NumeroLote>" + xmlLote[0].InnerText + "</NumeroLote><DataRecebimento>" + xmlData[0].InnerText + "</DataRecebimento><Protocolo>" + xmlProtocolo[0].InnerText + "</Protocolo></EnviarLoteRpsResposta>";
            }
            catch (Exception ex)
            {
                Log.WriteLine("Nota com erro 2: catch: " + ex.Message);
                // The exception text goes only to the log; the caller receives a fixed E99 code
                // and a hint to check that log.
                resposta = "<EnviarLoteRpsResposta xmlns=\"http://www.abrasf.org.br/nfse.xsd\"><ListaMensagemRetorno><MensagemRetorno><Codigo>E99</Codigo><Mensagem>Erro de exceção no plugin_castanhal203</Mensagem><Correcao>Verficiar Log do integrador para identificar erro.</Correcao></MensagemRetorno></ListaMensagemRetorno></EnviarLoteRpsResposta>";

            }
        }
        //-------------------------------

        public void BeltaroEnviarLoteRpsSincrono(BeltaroEnviarLoteRpsEnvio envio, String url, X509Certificate2 certificado, int tentativas, int intervalo, ref string resposta)
        {
            Log.WriteLine("plugin_castanhal203 BeltaroEnviarLoteRpsSincrono " + VERSAO);
            // No call is made to the service. tentativas and intervalo are not read, and resposta
            // is whatever Rotinas.OperacaoNaoImplementada builds for this operation name.
            resposta = Rotinas.OperacaoNaoImplementada("EnviarLoteRpsSincrono");
            return;

        }
        //-------------------------------

        public void BeltaroConsultarLoteRps(BeltaroConsultarLoteRpsEnvio envio, String url, X509Certificate2 certificado, ref string resposta)
        {
            // Looks up a lot by its protocol. The request is neither signed nor validated, and its
            // declaration and root reach Transmite as the serializer wrote them; the
            // ConsultarLoteRps branch there renames the root. As in the send operation, only reply
            // parsing is guarded by the try.
            Log.WriteLine("plugin_castanhal203 BeltaroConsultarLoteRps " + VERSAO);

            // Only the provider's CpfCnpj and InscricaoMunicipal and the Protocolo are carried
            // into the request.
            nfse_castanhal203.ConsultarLoteRpsEnvio consultarLoteRpsEnvio = ConverteConsultarLoteRpsEnvio(envio);

            Stream stmXml = new MemoryStream(512000);
            XmlSerializer serializer = new XmlSerializer(typeof(nfse_castanhal203.ConsultarLoteRpsEnvio));

            serializer.Serialize(stmXml, consultarLoteRpsEnvio);
            stmXml.Seek(0, SeekOrigin.Begin);
            byte[] arrbtXML = new byte[stmXml.Length];
            stmXml.Read(arrbtXML, 0, (int)stmXml.Length);
            string xml = UTF8Encoding.UTF8.GetString(arrbtXML);
            Log.WriteLine("ENVIO convertido" + Environment.NewLine + xml);
            XmlDocument xmlDoc = new XmlDocument();
            // The parse acts as a well-formedness check, so broken serializer output throws before
            // sending. Transmission below uses the string, not this DOM.
            xmlDoc.LoadXml(xml);

            string retorno = "";

            // A transport failure or HTTP error status here propagates to the caller, since the
            // try starts after this call.
            retorno = Transmite(url, certificado, "ConsultarLoteRps", xml);

            Log.WriteLine("RESPOSTA" + Environment.NewLine + retorno);
            try
            {
                XmlDocument xmlDocResposta = new XmlDocument();
                xmlDocResposta.LoadXml(retorno);
                // All lookups match by local name, so numero collects every Numero element in
                // document order, whatever its parent. The indices used below depend on that
                // order.
                XmlNodeList listaCompNfse = xmlDocResposta.GetElementsByTagName("CompNfse", "*");
                XmlNodeList numero = xmlDocResposta.GetElementsByTagName("Numero", "*");
                XmlNodeList serie = xmlDocResposta.GetElementsByTagName("Serie", "*");
                XmlNodeList tipo = xmlDocResposta.GetElementsByTagName("Tipo", "*");
                XmlNodeList verificacao = xmlDocResposta.GetElementsByTagName("CodigoVerificacao", "*");
                XmlNodeList emissao = xmlDocResposta.GetElementsByTagName("DataEmissao", "*");

                // Any CompNfse counts as a processed lot. Only the first NFS-e is rebuilt, even if
                // the reply holds several.
                if ((listaCompNfse != null) && (listaCompNfse.Count > 0))
                {
                    // Situacao is written as a fixed value: 4 in this success answer, 3 in the
                    // error answer and 1 from the catch. No situation is read from the reply.
                    resposta = "<ConsultarLoteRpsResposta xmlns=\"http://www.abrasf.org.br/nfse.xsd\"><Situacao>4</Situacao><ListaNfse><CompNfse><Nfse><InfNfse>";
                    // For Ambiente "p" the NFS-e number is kept as received; for any other value
                    // the first character is dropped, so "A1234" becomes "1234". An empty number
                    // makes Substring(1) throw, which ends in the catch.
                    if (envio.Ambiente == "p")
                    {
                        resposta += "<Numero>" + numero[0].InnerText + "</Numero>";
                    }
                    else
                    {
                        resposta += "<Numero>" + numero[0].InnerText.Substring(1) + "</Numero>";
                    }
                    // The first Numero is used as the NFS-e number and the third as the RPS
                    // number. Serie, Tipo and CodigoVerificacao come from the first match of their
                    // tag. DataEmissao fills the NFS-e date, the RPS date and Competencia, each
                    // with T00:00:00 appended, and the RPS Status is written as 1. Fewer than
                    // three Numero elements makes numero[2] null and ends in the catch.
                    resposta += "<CodigoVerificacao>" + verificacao[0].InnerText + "</CodigoVerificacao><DataEmissao>" + emissao[0].InnerText + "T00:00:00</DataEmissao><DeclaracaoPrestacaoServico><InfDeclaracaoPrestacaoServico><Rps><IdentificacaoRps><Numero>" + numero[2].InnerText + "</Numero><Serie>" + serie[0].InnerText + "</Serie><Tipo>" + tipo[0].InnerText + "</Tipo></IdentificacaoRps><DataEmissao>" + emissao[0].InnerText + "T00:00:00</DataEmissao><Status>1</Status></Rps><Competencia>" + emissao[0].InnerText + "T00:00:00</Competencia></InfDeclaracaoPrestacaoServico></DeclaracaoPrestacaoServico></InfNfse></Nfse></CompNfse></ListaNfse></ConsultarLoteRpsResposta>";


                }
                else
                {
                    // With no CompNfse, each MensagemRetorno becomes an error entry, read by child
                    // position. Missing children get fixed defaults, E99 for the code and fixed
                    // texts for message and correction, so a short entry is still reported rather
                    // than throwing. With no MensagemRetorno at all the list is empty.
                    XmlNodeList falha = xmlDocResposta.GetElementsByTagName("MensagemRetorno", "*");
                    retorno = "";
                    foreach (XmlNode elemento in falha)
                    {
                        string codigo = (elemento.ChildNodes.Item(0) != null) ? elemento.ChildNodes.Item(0).InnerText : "E99";
                        string mensagem = (elemento.ChildNodes.Item(1) != null) ? elemento.ChildNodes.Item(1).InnerText : "Erro retornado pela Prefeitura de Ribeirão das Neves";
                        string correcao = (elemento.ChildNodes.Item(2) != null) ? elemento.ChildNodes.Item(2).InnerText : "Verificar erro retornado da Prefeitura";

                        retorno += "<MensagemRetorno><Codigo>" + codigo + "</Codigo><Mensagem>" + mensagem + "</Mensagem><Correcao>" + correcao + "</Correcao></MensagemRetorno>";
                    }
                    // Unlike the success answer, this one starts with an XML declaration and
                    // carries the xsi and xsd namespace declarations.
                    resposta = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><ConsultarLoteRpsResposta xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns=\"http://www.abrasf.org.br/nfse.xsd\"><Situacao>3</Situacao><ListaMensagemRetorno>" + retorno + "</ListaMensagemRetorno></ConsultarLoteRpsResposta>";
                }
            }
            catch (Exception ex)
            {
                Log.WriteLine("Nota com erro 2: catch: " + ex.Message);
                // Here the exception message itself is placed in Correcao, where the send
                // operation uses a fixed hint instead.
                resposta = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><ConsultarLoteRpsResposta xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns=\"http://www.abrasf.org.br/nfse.xsd\"><Situacao>1</Situacao><ListaMensagemRetorno><MensagemRetorno><Codigo>E99</Codigo><Mensagem>Erro de exceção no plugin_castanhal203</Mensagem><Correcao>" + ex.Message + "</Correcao></MensagemRetorno></ListaMensagemRetorno></ConsultarLoteRpsResposta>";

            }
        }

        public void BeltaroConsultarNfseRps(BeltaroConsultarNfseRpsEnvio envio, String url, X509Certificate2 certificado, ref string resposta)
        {
            // Looks up the NFS-e issued for one RPS, identified by number, series and type. The
            // request is checked against the schema but not signed, and the reply is parsed into
            // the same XmlDocument that held the request.
            Log.WriteLine("plugin_castanhal203 BeltaroConsultarNfseRps " + VERSAO);

            // The RPS number goes through the same rpsABRASF padding rule as the send conversion,
            // so a number padded when sent is queried in the same form.
            nfse_castanhal203.ConsultarNfseRpsEnvio consultarNfseRpsEnvio = ConverteConsultarNfseRpsEnvio(envio);

            Stream stmXml = new MemoryStream(512000);
            XmlSerializer serializer = new XmlSerializer(typeof(nfse_castanhal203.ConsultarNfseRpsEnvio));

            serializer.Serialize(stmXml, consultarNfseRpsEnvio);
            stmXml.Seek(0, SeekOrigin.Begin);
            byte[] arrbtXML = new byte[stmXml.Length];
            stmXml.Read(arrbtXML, 0, (int)stmXml.Length);
            string xml = UTF8Encoding.UTF8.GetString(arrbtXML);
            Log.WriteLine("ENVIO convertido" + Environment.NewLine + xml);
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(xml);
            // Validation runs on the serializer's output against nfse_castanhal203.xsd. It runs
            // before Transmite renames the root, so the checked root is ConsultarNfseRpsEnvio, not
            // the request name actually sent.
            ValidadorXml.ValidaXML("http://www.abrasf.org.br/nfse.xsd", "nfse_castanhal203.xsd", xmlDoc);


            string retorno = "";

            // A transport failure or HTTP error status here propagates, since the try starts after
            // the call.
            retorno = Transmite(url, certificado, "ConsultarNfsePorRps", xml);

            Log.WriteLine("RESPOSTA" + Environment.NewLine + retorno);
            try
            {
                // Loading the reply discards the request document held in xmlDoc, which is no
                // longer needed.
                xmlDoc.LoadXml(retorno);

                XmlNodeList listaNfse = xmlDoc.GetElementsByTagName("CompNfse", "*");
                XmlNodeList numero = xmlDoc.GetElementsByTagName("Numero", "*");
                XmlNodeList verificacao = xmlDoc.GetElementsByTagName("CodigoVerificacao", "*");
                XmlNodeList rps = xmlDoc.GetElementsByTagName("IdentificacaoRps", "*");
                XmlNodeList emissao = xmlDoc.GetElementsByTagName("DataEmissao", "*");
                XmlNodeList competencia = xmlDoc.GetElementsByTagName("Competencia", "*");


                // Success requires at least one CompNfse, and only the first is rebuilt.
                if ((listaNfse != null) && (listaNfse.Count > 0))
                {
                    resposta = "<ConsultarNfseRpsResposta xmlns=\"http://www.abrasf.org.br/nfse.xsd\"><CompNfse><Nfse><InfNfse>";
                    // Same Ambiente rule as the lot query: outside Ambiente "p" the first
                    // character of the NFS-e number is dropped.
                    if (envio.Ambiente == "p")
                    {
                        resposta += "<Numero>" + numero[0].InnerText + "</Numero>";
                    }
                    else
                    {
                        resposta += "<Numero>" + numero[0].InnerText.Substring(1) + "</Numero>";
                    }
                    // The RPS number is the third Numero element in document order. Serie and Tipo
                    // are written as the fixed values E and 1 rather than read from the reply.
                    // Competencia comes from the first Competencia element and the dates from the
                    // first DataEmissao, each with T00:00:00 appended.
                    resposta += "<CodigoVerificacao>" + verificacao[0].InnerText + "</CodigoVerificacao><DataEmissao>" + emissao[0].InnerText + "T00:00:00</DataEmissao><DeclaracaoPrestacaoServico><InfDeclaracaoPrestacaoServico><Rps><IdentificacaoRps><Numero>" + numero[2].InnerText + "</Numero><Serie>E</Serie><Tipo>1</Tipo></IdentificacaoRps><DataEmissao>" + emissao[0].InnerText + "T00:00:00</DataEmissao><Status>1</Status></Rps><Competencia>" + competencia[0].InnerText + "T00:00:00</Competencia></InfDeclaracaoPrestacaoServico></DeclaracaoPrestacaoServico></InfNfse></Nfse></CompNfse></ConsultarNfseRpsResposta>";


                }
                else
                {

                    // With no CompNfse, the absence of any Numero marks an error reply. A Numero
                    // without CompNfse is reported as a lot not yet processed.
                    if (((numero == null) || (numero.Count == 0)))
                    {
                        // A reply without MensagemRetornoLote starts the list with an E999 entry
                        // for an empty answer. The Codigo and Mensagem entries found below are
                        // appended after it, so both can appear together.
                        XmlNodeList listaNfseVazia = xmlDoc.GetElementsByTagName("MensagemRetornoLote", "*");
                        if (listaNfseVazia.Count == 0)
                        {
                            retorno = "<MensagemRetorno><Codigo>E999</Codigo><Mensagem>Resposta da Prefeitura retornada vazia</Mensagem><Correcao>Verefique se os campos enviados estão com o número corretos de caracteres a ser enviados!</Correcao></MensagemRetorno>";
                        }

                        XmlNodeList codigo = xmlDoc.GetElementsByTagName("Codigo", "*");
                        XmlNodeList mensagem = xmlDoc.GetElementsByTagName("Mensagem", "*");

                        // Codigo and Mensagem are paired by index across the whole reply; fewer
                        // Mensagem than Codigo elements makes mensagem[i] null and ends in the
                        // catch. Each pass logs the list built so far.
                        for (int i = 0; i < codigo.Count; i++)
                        {
                            retorno += "<MensagemRetorno><Codigo>" + codigo[i].InnerText + "</Codigo><Mensagem>" + mensagem[i].InnerText + "</Mensagem></MensagemRetorno>";
                            Log.WriteLine("RESP " + retorno);
                        }

                    }
                    else
                    {
                        // A Numero exists but no CompNfse was found; this is reported as E999,
                        // asking for a later query.
                        retorno = "<MensagemRetorno><Codigo>E999</Codigo><Mensagem>Lote ainda não processado.</Mensagem><Correcao>Realize a Consulta do Lote mais tarde!</Correcao></MensagemRetorno>";
                    }
                    resposta = "<ConsultarNfseRpsResposta xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns=\"http://www.abrasf.org.br/nfse.xsd\"><ListaMensagemRetorno>" + retorno + "</ListaMensagemRetorno></ConsultarNfseRpsResposta>";

                }
            }
            catch (System.Exception ex)
            {
                Log.WriteLine("Nota com erro 2: catch " + ex.Message);
                // Fixed E99 answer; the exception text is only logged.
                resposta = "<ConsultarNfseRpsResposta xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns=\"http://www.abrasf.org.br/nfse.xsd\"><ListaMensagemRetorno><MensagemRetorno><Codigo>E99</Codigo><Mensagem>Erro de exceção no plugin_castanhal203 :</Mensagem><Correcao>Verficiar Log do integrador para identificar erro.</Correcao></MensagemRetorno></ListaMensagemRetorno></ConsultarNfseRpsResposta>";

            }
        }
        //-------------------------------

        public void BeltaroConsultarNfse(BeltaroConsultarNfseEnvio envio, String url, X509Certificate2 certificado, ref string resposta)
        {
            Log.WriteLine("plugin_castanhal203 BeltaroConsultarNfse " + VERSAO);

            // Range query is not carried out: no request is built or sent, and resposta receives
            // Rotinas.OperacaoNaoImplementada's answer for the name ConsultarNfseFaixa.
            resposta = Rotinas.OperacaoNaoImplementada("ConsultarNfseFaixa");
            return;

        }
        //-------------------------------

        public void BeltaroCancelarNfse(BeltaroCancelarNfseEnvio envio, String url, X509Certificate2 certificado, ref string resposta)

        {
            // Cancels one NFS-e. The request gets the same declaration and root rewrites as the
            // lot send, is signed when a certificate is given, and is validated after signing.
            Log.WriteLine("plugin_castanhal203 BeltaroCancelarNfse " + VERSAO);

            nfse_castanhal203.CancelarNfseEnvio cancelarNfseEnvio = ConverteCancelarNfseEnvio(envio);

            Stream stmXml = new MemoryStream(512000);
            XmlSerializer serializer = new XmlSerializer(typeof(nfse_castanhal203.CancelarNfseEnvio));

            serializer.Serialize(stmXml, cancelarNfseEnvio);
            stmXml.Seek(0, SeekOrigin.Begin);
            byte[] arrbtXML = new byte[stmXml.Length];
            stmXml.Read(arrbtXML, 0, (int)stmXml.Length);
            string xml = UTF8Encoding.UTF8.GetString(arrbtXML);
            xml = xml.Replace("<?xml version=\"1.0\"?>", "<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>");
            // Same root rewrite as the lot send, applied to CancelarNfseEnvio: ns2 is bound to the
            // signature namespace and the xsd and xsi declarations are dropped.
            xml = xml.Replace("<CancelarNfseEnvio xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns=\"http://www.abrasf.org.br/nfse.xsd\">", "<CancelarNfseEnvio xmlns=\"http://www.abrasf.org.br/nfse.xsd\" xmlns:ns2=\"http://www.w3.org/2000/09/xmldsig#\">");


            Log.WriteLine("ENVIO convertido" + Environment.NewLine + xml);
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(xml);


            if (certificado != null)
            {
                // Signs the InfPedidoCancelamento element, passing "Id" where the lot signing
                // passes null, and refreshes xml from the signed DOM. Without a certificate, xml
                // keeps the rewritten serializer text.
                AssinadorXml.AssinaXML(certificado, "InfPedidoCancelamento", "Id", null, ref xmlDoc);
                xml = xmlDoc.OuterXml;
            }

            Log.WriteLine("ENVIO assinado" + Environment.NewLine + xml);

            // Validation sees the signed DOM when a certificate was used, and the unsigned one
            // otherwise.
            ValidadorXml.ValidaXML("http://www.abrasf.org.br/nfse.xsd", "nfse_castanhal203.xsd", xmlDoc);

            string retorno = "";

            // Transmite's CancelarNfse branch renames the root to CancelarNfseRequest under the
            // nfse prefix.
            retorno = Transmite(url, certificado, "CancelarNfse", xml);

            Log.WriteLine("RESPOSTA" + Environment.NewLine + retorno);
            try
            {
                xmlDoc.LoadXml(retorno);

                // Lookups run over the whole reply by local name, and the success answer below
                // takes the first match of each.
                XmlNodeList numero = xmlDoc.GetElementsByTagName("Numero", "*");
                XmlNodeList cnpj = xmlDoc.GetElementsByTagName("Cnpj", "*");
                XmlNodeList inscricaoMunicipal = xmlDoc.GetElementsByTagName("InscricaoMunicipal", "*");
                XmlNodeList codigoMunicipio = xmlDoc.GetElementsByTagName("CodigoMunicipio", "*");
                XmlNodeList codigoCancelamento = xmlDoc.GetElementsByTagName("CodigoCancelamento", "*");
                XmlNodeList dataHora = xmlDoc.GetElementsByTagName("DataHora", "*");
                XmlNodeList mensagemRetorno = xmlDoc.GetElementsByTagName("MensagemRetorno", "*");

                // Success requires a Numero and no MensagemRetorno. The confirmation is rebuilt
                // from the first Numero, Cnpj, InscricaoMunicipal, CodigoMunicipio,
                // CodigoCancelamento and DataHora. If any is missing, the null entry fails on
                // InnerText and the catch answers E99.
                if (numero.Count != 0 && mensagemRetorno.Count == 0)
                {

                    // The confirmation states version 2.03 and always places the identification
                    // under CpfCnpj as a Cnpj.
                    resposta = "<?xml version=\"1.0\" ?><CancelarNfseResposta xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns=\"http://www.abrasf.org.br/nfse.xsd\"><RetCancelamento><NfseCancelamento versao=\"2.03\"><Confirmacao><Pedido><InfPedidoCancelamento><IdentificacaoNfse><Numero>" + numero[0].InnerText + "</Numero><CpfCnpj><Cnpj>" + cnpj[0].InnerText + "</Cnpj></CpfCnpj><InscricaoMunicipal>" + inscricaoMunicipal[0].InnerText + "</InscricaoMunicipal><CodigoMunicipio>" + codigoMunicipio[0].InnerText + "</CodigoMunicipio></IdentificacaoNfse><CodigoCancelamento>" + codigoCancelamento[0].InnerText + "</CodigoCancelamento></InfPedidoCancelamento></Pedido><DataHora>" + dataHora[0].InnerText + "</DataHora></Confirmacao></NfseCancelamento></RetCancelamento></CancelarNfseResposta>";

                }
                else
                {
                    // With no MensagemRetorno, for example a reply with neither Numero nor
                    // messages, the answer is an empty ListaMensagemRetorno.
                    retorno = "";
                    if (mensagemRetorno.Count != 0)
                    {
                        // Codigo and Mensagem are paired by index, as in the RPS query; correction
                        // texts are not copied into the answer.
                        XmlNodeList codigo = xmlDoc.GetElementsByTagName("Codigo", "*");
                        XmlNodeList mensagem = xmlDoc.GetElementsByTagName("Mensagem", "*");
                        XmlNodeList correcao = xmlDoc.GetElementsByTagName("correcao", "*");

                        for (int i = 0; i < codigo.Count; i++)
                        {
                            retorno += "<MensagemRetorno><Codigo>" + codigo[i].InnerText + "</Codigo><Mensagem>" + mensagem[i].InnerText + "</Mensagem></MensagemRetorno>";
                            Log.WriteLine("RESP " + retorno);
                        }

                    }
                    resposta = "<CancelarNfseResposta xmlns=\"http://www.abrasf.org.br/nfse.xsd\"><ListaMensagemRetorno>" + retorno + "</ListaMensagemRetorno></CancelarNfseResposta>";
                }
            }
            catch (System.Exception ex)
            {
                Log.WriteLine("Nota com erro 2: catch: " + ex.Message);
                // The exception message is passed back to the caller in Correcao.
                resposta = "<CancelarNfseResposta xmlns=\"http://www.abrasf.org.br/nfse.xsd\"><ListaMensagemRetorno><MensagemRetorno><Codigo>E99</Codigo><Mensagem>Erro de exceção no plugin_supernova_ribeiraodasneves</Mensagem><Correcao>" + ex.Message + "</Correcao></MensagemRetorno></ListaMensagemRetorno></CancelarNfseResposta>";

            }
        }


        //-------------------------------
        //-------------------------------

        /* ============================================================================== */
        /* ============================================================================== */
        /* ============================================================================== */
        /* METODOS DE CONVERSAO                                                           */
        /* ============================================================================== */

        public nfse_castanhal203.EnviarLoteRpsEnvio ConverteEnviarLoteRpsEnvio(nfsetipos.BeltaroEnviarLoteRpsEnvio orig)
        {
            // Builds the schema lot from the generic one, one RPS at a time. Besides plain copies,
            // it applies the configurator's number padding and hides ISS fields when IssRetido is
            // 2. It also sets MunicipioIncidencia for some ExigibilidadeISS values and sets
            // RpsSubstituido and Intermediario to null.
            nfse_castanhal203.EnviarLoteRpsEnvio dest = new nfse_castanhal203.EnviarLoteRpsEnvio();

            dest.LoteRps = new nfse_castanhal203.tcLoteRps();
            dest.LoteRps.Id = orig.EnviarLoteRpsEnvio.LoteRps.Id;
            // versao is fixed at 2.03, whatever the source holds.
            dest.LoteRps.versao = "2.03";

            // The configurator is queried with the lot's CPF or CNPJ, and only the exact text
            // "sim" turns padding on. With padding on, NumeroLote "57" becomes the current
            // four-digit year followed by "00000000057".
            if (Funcoes.FunGenericas.BuscaComplementosConfigurador(orig.EnviarLoteRpsEnvio.LoteRps.CpfCnpj.Item, "loteABRASF") == "sim")
            {
                dest.LoteRps.NumeroLote = NumeroNotaPadraoAbrasf(orig.EnviarLoteRpsEnvio.LoteRps.NumeroLote);
            }
            else
            {
                dest.LoteRps.NumeroLote = orig.EnviarLoteRpsEnvio.LoteRps.NumeroLote;
            }

            dest.LoteRps.CpfCnpj = new nfse_castanhal203.tcCpfCnpj();
            // Cnpj maps to Cnpj and every other choice to Cpf; the same rule is used wherever a
            // CpfCnpj is copied toward the schema.
            dest.LoteRps.CpfCnpj.ItemElementName = orig.EnviarLoteRpsEnvio.LoteRps.CpfCnpj.ItemElementName == nfsetipos.ItemChoiceType.Cnpj ? nfse_castanhal203.ItemChoiceType.Cnpj : nfse_castanhal203.ItemChoiceType.Cpf;
            dest.LoteRps.CpfCnpj.Item = orig.EnviarLoteRpsEnvio.LoteRps.CpfCnpj.Item;
            dest.LoteRps.InscricaoMunicipal = orig.EnviarLoteRpsEnvio.LoteRps.InscricaoMunicipal;
            dest.LoteRps.QuantidadeRps = orig.EnviarLoteRpsEnvio.LoteRps.QuantidadeRps;
            // QuantidadeRps sets both the array size and how many source RPS are read. With a
            // count of 2 and three source entries, the third is not sent. With fewer source
            // entries than the count, the loop indexes past the end and throws.
            dest.LoteRps.ListaRps = new nfse_castanhal203.tcDeclaracaoPrestacaoServico[dest.LoteRps.QuantidadeRps];
            for (int i = 0; i < dest.LoteRps.QuantidadeRps; i++)
            {
                dest.LoteRps.ListaRps[i] = new nfse_castanhal203.tcDeclaracaoPrestacaoServico();
                dest.LoteRps.ListaRps[i].InfDeclaracaoPrestacaoServico = new nfse_castanhal203.tcInfDeclaracaoPrestacaoServico();
                nfse_castanhal203.tcInfDeclaracaoPrestacaoServico inf = dest.LoteRps.ListaRps[i].InfDeclaracaoPrestacaoServico;
                nfsetipos.tcInfDeclaracaoPrestacaoServico orig_inf = orig.EnviarLoteRpsEnvio.LoteRps.ListaRps[i].InfDeclaracaoPrestacaoServico;
                inf.Rps = new nfse_castanhal203.tcInfRps();
                nfse_castanhal203.tcInfRps rps = inf.Rps;
                nfsetipos.tcInfRps orig_rps = orig_inf.Rps;
                inf.Competencia = orig_inf.Competencia;
                inf.Servico = new nfse_castanhal203.tcDadosServico();
                nfse_castanhal203.tcDadosServico servico = inf.Servico;
                nfsetipos.tcDadosServico orig_servico = orig_inf.Servico;

                // The RPS Id is used for both InfDeclaracaoPrestacaoServico and the Rps element;
                // the source InfDeclaracaoPrestacaoServico Id is not read.
                inf.Id = orig_rps.Id;
                rps.Id = orig_rps.Id;
                rps.IdentificacaoRps = new nfse_castanhal203.tcIdentificacaoRps();

                // Padding of each RPS number depends on the rpsABRASF option. It is looked up
                // again for every RPS but always keyed by the lot's CpfCnpj.
                if (Funcoes.FunGenericas.BuscaComplementosConfigurador(orig.EnviarLoteRpsEnvio.LoteRps.CpfCnpj.Item, "rpsABRASF") == "sim")
                {
                    rps.IdentificacaoRps.Numero = NumeroNotaPadraoAbrasf(orig_rps.IdentificacaoRps.Numero);
                }
                else
                {
                    rps.IdentificacaoRps.Numero = orig_rps.IdentificacaoRps.Numero;
                }

                rps.IdentificacaoRps.Serie = orig_rps.IdentificacaoRps.Serie;
                rps.IdentificacaoRps.Tipo = orig_rps.IdentificacaoRps.Tipo;

                rps.DataEmissao = orig_rps.DataEmissao;
                rps.Status = orig_rps.Status;
                // RpsSubstituido is always null, so substitution data is never sent.
                rps.RpsSubstituido = null;
                inf.RegimeEspecialTributacaoSpecified = orig_inf.RegimeEspecialTributacaoSpecified;
                inf.RegimeEspecialTributacao = orig_inf.RegimeEspecialTributacao;
                inf.OptanteSimplesNacional = orig_inf.OptanteSimplesNacional;
                inf.IncentivoFiscal = orig_inf.IncentivoFiscal;

                servico.Valores = new nfse_castanhal203.tcValoresDeclaracaoServico();
                nfse_castanhal203.tcValoresDeclaracaoServico valores = servico.Valores;
                nfsetipos.tcValoresDeclaracaoServico orig_valores = orig_servico.Valores;

                valores.ValorServicos = orig_valores.ValorServicos;
                valores.ValorDeducoes = orig_valores.ValorDeducoes;
                valores.ValorDeducoesSpecified = orig_valores.ValorDeducoesSpecified;
                valores.ValorPis = orig_valores.ValorPis;
                valores.ValorPisSpecified = orig_valores.ValorPisSpecified;
                valores.ValorCofins = orig_valores.ValorCofins;
                valores.ValorCofinsSpecified = orig_valores.ValorCofinsSpecified;
                valores.ValorInss = orig_valores.ValorInss;
                valores.ValorInssSpecified = orig_valores.ValorInssSpecified;
                valores.ValorIr = orig_valores.ValorIr;
                valores.ValorIrSpecified = orig_valores.ValorIrSpecified;
                valores.ValorCsll = orig_valores.ValorCsll;
                valores.ValorCsllSpecified = orig_valores.ValorCsllSpecified;
                valores.OutrasRetencoes = orig_valores.OutrasRetencoes;
                valores.OutrasRetencoesSpecified = orig_valores.OutrasRetencoesSpecified;

                // With IssRetido 2, the Specified flags for ValorIss and Aliquota are cleared, so
                // XmlSerializer leaves both elements out even though their values are still copied
                // below. Otherwise the source flags are kept.
                if (orig_servico.IssRetido == 2)
                {
                    Log.WriteLine("ISS/Aliquota não enviados");
                    valores.ValorIssSpecified = false;
                    valores.AliquotaSpecified = false;
                }
                else
                {
                    valores.AliquotaSpecified = orig_valores.AliquotaSpecified;
                    valores.ValorIssSpecified = orig_valores.ValorIssSpecified;

                }
                valores.ValorIss = orig_valores.ValorIss;

                valores.Aliquota = orig_valores.Aliquota;
                valores.DescontoIncondicionado = orig_valores.DescontoIncondicionado;
                valores.DescontoIncondicionadoSpecified = orig_valores.DescontoIncondicionadoSpecified;
                valores.DescontoCondicionado = orig_valores.DescontoCondicionado;
                valores.DescontoCondicionadoSpecified = orig_valores.DescontoCondicionadoSpecified;
                servico.IssRetido = orig_servico.IssRetido;
                servico.ResponsavelRetencao = orig_servico.ResponsavelRetencao;
                // The service item text must exactly match one of the NN.NN codes in
                // RetornaItemListaServico; an unknown or differently formatted code is sent as
                // 01.01.
                servico.ItemListaServico = RetornaItemListaServico(orig_servico.ItemListaServico);
                servico.CodigoCnaeSpecified = orig_servico.CodigoCnaeSpecified;
                servico.CodigoCnae = orig_servico.CodigoCnae;
                servico.Discriminacao = orig_servico.Discriminacao;
                servico.CodigoMunicipio = orig_servico.CodigoMunicipio;
                //Brasil = 1058
                if (servico.CodigoPais != null && servico.CodigoPais.Trim() != "1058") servico.CodigoPais = orig_servico.CodigoPais;

                // MunicipioIncidencia is emitted only for ExigibilidadeISS 1, 6 or 7, and then
                // takes the service's CodigoMunicipio. For other values its Specified flag stays
                // false and the element is left out.
                servico.ExigibilidadeISS = orig_servico.ExigibilidadeISS;
                servico.MunicipioIncidenciaSpecified = false;
                if (orig_servico.ExigibilidadeISS == 1 || orig_servico.ExigibilidadeISS == 6 || orig_servico.ExigibilidadeISS == 7)
                {
                    servico.MunicipioIncidenciaSpecified = true;
                    servico.MunicipioIncidencia = orig_servico.CodigoMunicipio;
                }
                servico.NumeroProcesso = orig_servico.NumeroProcesso;

                inf.Prestador = new nfse_castanhal203.tcIdentificacaoPrestador();
                inf.Prestador.CpfCnpj = new nfse_castanhal203.tcCpfCnpj();
                inf.Prestador.CpfCnpj.ItemElementName = orig_inf.Prestador.CpfCnpj.ItemElementName == nfsetipos.ItemChoiceType.Cnpj ? nfse_castanhal203.ItemChoiceType.Cnpj : nfse_castanhal203.ItemChoiceType.Cpf;
                inf.Prestador.CpfCnpj.Item = orig_inf.Prestador.CpfCnpj.Item;
                // The provider's InscricaoMunicipal comes from the lot, not from the RPS, so every
                // RPS carries the lot's value.
                inf.Prestador.InscricaoMunicipal = orig.EnviarLoteRpsEnvio.LoteRps.InscricaoMunicipal;

                inf.Tomador = new nfse_castanhal203.tcDadosTomador();
                nfse_castanhal203.tcDadosTomador tomador = inf.Tomador;
                nfsetipos.tcDadosTomador orig_tomador = orig_inf.Tomador;

                // Customer identification is optional. Without it IdentificacaoTomador stays
                // unset, and without a CpfCnpj only InscricaoMunicipal is copied.
                if (orig_tomador.IdentificacaoTomador != null)
                {
                    tomador.IdentificacaoTomador = new nfse_castanhal203.tcIdentificacaoTomador();
                    if (orig_tomador.IdentificacaoTomador.CpfCnpj != null)
                    {
                        tomador.IdentificacaoTomador.CpfCnpj = new nfse_castanhal203.tcCpfCnpj();
                        tomador.IdentificacaoTomador.CpfCnpj.ItemElementName = orig_tomador.IdentificacaoTomador.CpfCnpj.ItemElementName == nfsetipos.ItemChoiceType.Cnpj ? nfse_castanhal203.ItemChoiceType.Cnpj : nfse_castanhal203.ItemChoiceType.Cpf;
                        tomador.IdentificacaoTomador.CpfCnpj.Item = orig_tomador.IdentificacaoTomador.CpfCnpj.Item;
                    }
                    tomador.IdentificacaoTomador.InscricaoMunicipal = orig_tomador.IdentificacaoTomador.InscricaoMunicipal;

                }


                tomador.RazaoSocial = orig_tomador.RazaoSocial;

                // For ExigibilidadeISS 4 the country comes from ComplementoServicos at the same
                // index as the RPS, so that array must have an entry for each such RPS. A null
                // country there leaves CodigoPais as it was.
                if (orig_servico.ExigibilidadeISS == 4)
                {
                    if (orig.ComplementoServicos[i].Servico.CodigoPais != null) servico.CodigoPais = orig.ComplementoServicos[i].Servico.CodigoPais;
                }

                // The address is copied only when the source has one. CodigoMunicipioSpecified is
                // copied with it, so the code is emitted only when the source marked it.
                if (orig_tomador.Endereco != null)
                {
                    tomador.Endereco = new nfse_castanhal203.tcEndereco();
                    tomador.Endereco.Endereco = orig_tomador.Endereco.Endereco;
                    tomador.Endereco.Numero = orig_tomador.Endereco.Numero;
                    tomador.Endereco.Complemento = orig_tomador.Endereco.Complemento;
                    tomador.Endereco.Bairro = orig_tomador.Endereco.Bairro;
                    tomador.Endereco.CodigoMunicipioSpecified = orig_tomador.Endereco.CodigoMunicipioSpecified;
                    tomador.Endereco.CodigoMunicipio = orig_tomador.Endereco.CodigoMunicipio;
                    // Uf is optional: without it the customer's address goes without Uf.
                    if (orig_tomador.Endereco.Uf != null)
                    {
                        tomador.Endereco.UfSpecified = true;
                        // SelecionaUF maps the two-letter text to the enum, ignoring case, and
                        // falls back to DF for anything it does not recognize.
                        tomador.Endereco.Uf = SelecionaUF(orig_tomador.Endereco.Uf);
                    }

                    // The address gets a country code only when the service's CodigoPais is set
                    // and is not 1058. For ExigibilidadeISS 4, that is the value taken from
                    // ComplementoServicos above.
                    if (servico.CodigoPais != null && servico.CodigoPais.Trim() != "1058")
                    {
                        // The generic address holds the country as a number, which is turned into
                        // text for the schema address.
                        tomador.Endereco.CodigoPais = orig_tomador.Endereco.CodigoPais.ToString();
                    }

                    tomador.Endereco.Cep = orig_tomador.Endereco.Cep;
                }
                // Contact data is optional and copied only when present.
                if (orig_tomador.Contato != null)
                {
                    tomador.Contato = new nfse_castanhal203.tcContato();
                    tomador.Contato.Telefone = orig_tomador.Contato.Telefone;
                    tomador.Contato.Email = orig_tomador.Contato.Email;
                }

                inf.Intermediario = null;


            }
            // The lot is returned unsigned; signing happens afterwards on the serialized DOM in
            // BeltaroEnviarLoteRps.
            return dest;

        }

        /// <summary>
        /// Maps a typed send reply back to the generic type. Items and ItemsElementName are
        /// parallel arrays: the tag at index i says what kind of value sits in Items[i]. The four
        /// kinds handled keep their tag and value; any other tag leaves Items[i] null and the tag
        /// at its default.
        /// </summary>
        private nfsetipos.EnviarLoteRpsResposta ConverteEnviarLoteRpsResposta(nfse_castanhal203.EnviarLoteRpsResposta orig)
        {
            nfsetipos.EnviarLoteRpsResposta dest = new nfsetipos.EnviarLoteRpsResposta();
            // Both destination arrays take the length of the source Items, so the source
            // ItemsElementName must be at least that long.
            dest.Items = new object[orig.Items.Length];
            dest.ItemsElementName = new nfsetipos.ItemsChoiceType3[orig.Items.Length];
            for (int i = 0; i < orig.Items.Length; i++)
            {
                if (orig.ItemsElementName[i] == nfse_castanhal203.ItemsChoiceType3.NumeroLote)
                {
                    dest.ItemsElementName[i] = nfsetipos.ItemsChoiceType3.NumeroLote;
                    dest.Items[i] = orig.Items[i];
                }
                else
                    if (orig.ItemsElementName[i] == nfse_castanhal203.ItemsChoiceType3.DataRecebimento)
                {
                    dest.ItemsElementName[i] = nfsetipos.ItemsChoiceType3.DataRecebimento;
                    dest.Items[i] = orig.Items[i];
                }
                else
                        if (orig.ItemsElementName[i] == nfse_castanhal203.ItemsChoiceType3.Protocolo)
                {
                    dest.ItemsElementName[i] = nfsetipos.ItemsChoiceType3.Protocolo;
                    dest.Items[i] = orig.Items[i];
                    // Besides the copy, the protocol number is kept in the protocolo field,
                    // replacing any earlier value.
                    protocolo = (string)orig.Items[i];
                }
                else
                            if (orig.ItemsElementName[i] == nfse_castanhal203.ItemsChoiceType3.ListaMensagemRetorno)
                {
                    dest.ItemsElementName[i] = nfsetipos.ItemsChoiceType3.ListaMensagemRetorno;
                    dest.Items[i] = new nfsetipos.ListaMensagemRetorno();
                    // A message list is converted into a new generic list rather than shared with
                    // the source.
                    ConverteListaMensagemRetorno((nfse_castanhal203.ListaMensagemRetorno)orig.Items[i], ((nfsetipos.ListaMensagemRetorno)(dest.Items[i])));
                }
            }
            return dest;

        }



        public nfse_castanhal203.ConsultarLoteRpsEnvio ConverteConsultarLoteRpsEnvio(nfsetipos.BeltaroConsultarLoteRpsEnvio orig)
        {
            // A lot query carries only the provider identification and the protocol number.
            nfse_castanhal203.ConsultarLoteRpsEnvio dest = new nfse_castanhal203.ConsultarLoteRpsEnvio();

            dest.Prestador = new nfse_castanhal203.tcIdentificacaoPrestador();
            dest.Prestador.CpfCnpj = new nfse_castanhal203.tcCpfCnpj();
            dest.Prestador.CpfCnpj.ItemElementName = orig.ConsultarLoteRpsEnvio.Prestador.CpfCnpj.ItemElementName == nfsetipos.ItemChoiceType.Cnpj ? nfse_castanhal203.ItemChoiceType.Cnpj : nfse_castanhal203.ItemChoiceType.Cpf;
            dest.Prestador.CpfCnpj.Item = orig.ConsultarLoteRpsEnvio.Prestador.CpfCnpj.Item;
            dest.Prestador.InscricaoMunicipal = orig.ConsultarLoteRpsEnvio.Prestador.InscricaoMunicipal;
            dest.Protocolo = orig.ConsultarLoteRpsEnvio.Protocolo;
            return dest;

        }



        public nfsetipos.ConsultarLoteRpsResposta ConverteConsultarLoteRpsResposta(nfse_castanhal203.ConsultarLoteRpsResposta orig)
        {
            // Situacao is copied unchanged. The first type test stands apart from the if/else
            // chain that follows, but the three types differ, so at most one branch fills Item. A
            // null Item throws on GetType.
            nfsetipos.ConsultarLoteRpsResposta dest = new nfsetipos.ConsultarLoteRpsResposta();

            dest.Situacao = orig.Situacao;
            if (orig.Item.GetType() == typeof(nfse_castanhal203.ListaMensagemRetorno))
            {
                dest.Item = new nfsetipos.ListaMensagemRetorno();
                ConverteListaMensagemRetorno(((nfse_castanhal203.ListaMensagemRetorno)orig.Item), ((nfsetipos.ListaMensagemRetorno)(dest.Item)));
            }
            if (orig.Item.GetType() == typeof(nfse_castanhal203.ListaMensagemRetornoLote))
            {
                dest.Item = new nfsetipos.ListaMensagemRetornoLote();
                ConverteListaMensagemRetornoLote(((nfse_castanhal203.ListaMensagemRetornoLote)orig.Item), ((nfsetipos.ListaMensagemRetornoLote)(dest.Item)));
            }
            else
                if (orig.Item.GetType() == typeof(nfse_castanhal203.ConsultarLoteRpsRespostaListaNfse))
            {
                dest.Item = new nfsetipos.ConsultarLoteRpsRespostaListaNfse();
                // Only the first CompNfse in the reply's list is converted, into a one-element
                // array marked as version 2.03.
                nfsetipos.tcCompNfse[] lote_nfse = new nfsetipos.tcCompNfse[1];
                lote_nfse[0] = new nfsetipos.tcCompNfse();
                nfse_castanhal203.ConsultarLoteRpsRespostaListaNfse orig_listaNfse = (nfse_castanhal203.ConsultarLoteRpsRespostaListaNfse)orig.Item;
                lote_nfse[0].Nfse = new nfsetipos.tcNfse();
                lote_nfse[0].Nfse.versao = "2.03";
                lote_nfse[0].Nfse.InfNfse = new nfsetipos.tcInfNfse();
                nfse_castanhal203.tcInfNfse origNfse = orig_listaNfse.CompNfse[0].Nfse.InfNfse;
                nfsetipos.tcInfNfse destNfse = lote_nfse[0].Nfse.InfNfse;
                ConverteNfse(origNfse, destNfse);
                ((nfsetipos.ConsultarLoteRpsRespostaListaNfse)(dest.Item)).CompNfse = lote_nfse;
            }

            return dest;

        }




        public nfse_castanhal203.ConsultarNfseRpsEnvio ConverteConsultarNfseRpsEnvio(nfsetipos.BeltaroConsultarNfseRpsEnvio orig)
        {
            nfse_castanhal203.ConsultarNfseRpsEnvio dest = new nfse_castanhal203.ConsultarNfseRpsEnvio();

            dest.Prestador = new nfse_castanhal203.tcIdentificacaoPrestador();
            dest.Prestador.CpfCnpj = new nfse_castanhal203.tcCpfCnpj();
            dest.Prestador.CpfCnpj.ItemElementName = orig.ConsultarNfseRpsEnvio.Prestador.CpfCnpj.ItemElementName == nfsetipos.ItemChoiceType.Cnpj ? nfse_castanhal203.ItemChoiceType.Cnpj : nfse_castanhal203.ItemChoiceType.Cpf;
            dest.Prestador.CpfCnpj.Item = orig.ConsultarNfseRpsEnvio.Prestador.CpfCnpj.Item;
            dest.Prestador.InscricaoMunicipal = orig.ConsultarNfseRpsEnvio.Prestador.InscricaoMunicipal;
            dest.IdentificacaoRps = new nfse_castanhal203.tcIdentificacaoRps();

            // Uses the same rpsABRASF option and padding as the lot conversion, keyed here by the
            // provider's CpfCnpj. When that matches the lot's key, the queried number takes the
            // same form as the one sent.
            if (Funcoes.FunGenericas.BuscaComplementosConfigurador(orig.ConsultarNfseRpsEnvio.Prestador.CpfCnpj.Item, "rpsABRASF") == "sim")
            {
                dest.IdentificacaoRps.Numero = NumeroNotaPadraoAbrasf(orig.ConsultarNfseRpsEnvio.IdentificacaoRps.Numero);
            }
            else
            {
                dest.IdentificacaoRps.Numero = orig.ConsultarNfseRpsEnvio.IdentificacaoRps.Numero;
            }

            dest.IdentificacaoRps.Serie = orig.ConsultarNfseRpsEnvio.IdentificacaoRps.Serie;
            dest.IdentificacaoRps.Tipo = orig.ConsultarNfseRpsEnvio.IdentificacaoRps.Tipo;

            return dest;

        }



        public nfsetipos.ConsultarNfseRpsResposta ConverteConsultarNfseRpsResposta(nfse_castanhal203.ConsultarNfseRpsResposta orig)
        {
            // Either a message list or a single CompNfse is converted; any other Item type leaves
            // dest.Item unset. A null Item throws on GetType.
            nfsetipos.ConsultarNfseRpsResposta dest = new nfsetipos.ConsultarNfseRpsResposta();

            if (orig.Item.GetType() == typeof(nfse_castanhal203.ListaMensagemRetorno))
            {
                dest.Item = new nfsetipos.ListaMensagemRetorno();
                ConverteListaMensagemRetorno(((nfse_castanhal203.ListaMensagemRetorno)orig.Item), ((nfsetipos.ListaMensagemRetorno)(dest.Item)));
            }
            if (orig.Item.GetType() == typeof(nfse_castanhal203.tcCompNfse))
            {
                nfsetipos.tcCompNfse compNfse = new nfsetipos.tcCompNfse();
                compNfse.Nfse = new nfsetipos.tcNfse();
                compNfse.Nfse.InfNfse = new nfsetipos.tcInfNfse();
                nfse_castanhal203.tcInfNfse origNfse = ((nfse_castanhal203.tcCompNfse)orig.Item).Nfse.InfNfse;
                nfsetipos.tcInfNfse destNfse = compNfse.Nfse.InfNfse;
                ConverteNfse(origNfse, destNfse);
                dest.Item = compNfse;
            }
            return dest;

        }




        public nfse_castanhal203.ConsultarNfseFaixaEnvio ConverteConsultarNfseEnvio(nfsetipos.BeltaroConsultarNfseEnvio orig)
        {
            // Builds a range query from the provider identification, the first and last NFS-e
            // numbers and the page number.
            nfse_castanhal203.ConsultarNfseFaixaEnvio dest = new nfse_castanhal203.ConsultarNfseFaixaEnvio();

            dest.Prestador = new nfse_castanhal203.tcIdentificacaoPrestador();
            dest.Prestador.CpfCnpj = new nfse_castanhal203.tcCpfCnpj();
            dest.Prestador.CpfCnpj.ItemElementName = orig.ConsultarNfseFaixaEnvio.Prestador.CpfCnpj.ItemElementName == nfsetipos.ItemChoiceType.Cnpj ? nfse_castanhal203.ItemChoiceType.Cnpj : nfse_castanhal203.ItemChoiceType.Cpf;
            dest.Prestador.CpfCnpj.Item = orig.ConsultarNfseFaixaEnvio.Prestador.CpfCnpj.Item;
            dest.Prestador.InscricaoMunicipal = orig.ConsultarNfseFaixaEnvio.Prestador.InscricaoMunicipal;
            dest.Faixa = new nfse_castanhal203.ConsultarNfseFaixaEnvioFaixa();
            dest.Faixa.NumeroNfseInicial = orig.ConsultarNfseFaixaEnvio.Faixa.NumeroNfseInicial;
            dest.Faixa.NumeroNfseFinal = orig.ConsultarNfseFaixaEnvio.Faixa.NumeroNfseFinal;
            dest.Pagina = orig.ConsultarNfseFaixaEnvio.Pagina;
            return dest;

        }



        public nfsetipos.ConsultarNfseFaixaResposta ConverteConsultarNfseResposta(nfse_castanhal203.ConsultarNfseFaixaResposta orig)
        {
            // Same shape as the lot query reply: a message list, or only the first NFS-e of the
            // list marked as version 2.03.
            nfsetipos.ConsultarNfseFaixaResposta dest = new nfsetipos.ConsultarNfseFaixaResposta();

            if (orig.Item.GetType() == typeof(nfse_castanhal203.ListaMensagemRetorno))
            {
                dest.Item = new nfsetipos.ListaMensagemRetorno();
                ConverteListaMensagemRetorno(((nfse_castanhal203.ListaMensagemRetorno)orig.Item), ((nfsetipos.ListaMensagemRetorno)(dest.Item)));
            }

            if (orig.Item.GetType() == typeof(nfse_castanhal203.ConsultarNfseFaixaRespostaListaNfse))
            {
                dest.Item = new nfsetipos.ConsultarNfseFaixaRespostaListaNfse();

                nfsetipos.tcCompNfse[] lote_nfse = new nfsetipos.tcCompNfse[1];

                lote_nfse[0] = new nfsetipos.tcCompNfse();
                nfse_castanhal203.ConsultarNfseFaixaRespostaListaNfse orig_listaNfse = (nfse_castanhal203.ConsultarNfseFaixaRespostaListaNfse)orig.Item;

                lote_nfse[0].Nfse = new nfsetipos.tcNfse();
                lote_nfse[0].Nfse.versao = "2.03";
                lote_nfse[0].Nfse.InfNfse = new nfsetipos.tcInfNfse();
                nfse_castanhal203.tcInfNfse origNfse = orig_listaNfse.CompNfse[0].Nfse.InfNfse;
                nfsetipos.tcInfNfse destNfse = lote_nfse[0].Nfse.InfNfse;

                ConverteNfse(origNfse, destNfse);

                ((nfsetipos.ConsultarNfseFaixaRespostaListaNfse)(dest.Item)).CompNfse = lote_nfse;
            }

            return dest;

        }

        public nfse_castanhal203.CancelarNfseEnvio ConverteCancelarNfseEnvio(nfsetipos.BeltaroCancelarNfseEnvio orig)
        {
            // Copies the cancellation request field by field.
            nfse_castanhal203.CancelarNfseEnvio dest = new nfse_castanhal203.CancelarNfseEnvio();

            dest.Pedido = new nfse_castanhal203.tcPedidoCancelamento();
            dest.Pedido.InfPedidoCancelamento = new nfse_castanhal203.tcInfPedidoCancelamento();
            dest.Pedido.InfPedidoCancelamento.Id = orig.CancelarNfseEnvio.Pedido.InfPedidoCancelamento.Id;
            dest.Pedido.InfPedidoCancelamento.IdentificacaoNfse = new nfse_castanhal203.tcIdentificacaoNfse();
            dest.Pedido.InfPedidoCancelamento.IdentificacaoNfse.CpfCnpj = new nfse_castanhal203.tcCpfCnpj();
            dest.Pedido.InfPedidoCancelamento.IdentificacaoNfse.CpfCnpj.ItemElementName = orig.CancelarNfseEnvio.Pedido.InfPedidoCancelamento.IdentificacaoNfse.CpfCnpj.ItemElementName == nfsetipos.ItemChoiceType.Cnpj ? nfse_castanhal203.ItemChoiceType.Cnpj : nfse_castanhal203.ItemChoiceType.Cpf;
            dest.Pedido.InfPedidoCancelamento.IdentificacaoNfse.CpfCnpj.Item = orig.CancelarNfseEnvio.Pedido.InfPedidoCancelamento.IdentificacaoNfse.CpfCnpj.Item;
            dest.Pedido.InfPedidoCancelamento.IdentificacaoNfse.InscricaoMunicipal = orig.CancelarNfseEnvio.Pedido.InfPedidoCancelamento.IdentificacaoNfse.InscricaoMunicipal;
            dest.Pedido.InfPedidoCancelamento.IdentificacaoNfse.Numero = orig.CancelarNfseEnvio.Pedido.InfPedidoCancelamento.IdentificacaoNfse.Numero;
            dest.Pedido.InfPedidoCancelamento.IdentificacaoNfse.CodigoMunicipio = orig.CancelarNfseEnvio.Pedido.InfPedidoCancelamento.IdentificacaoNfse.CodigoMunicipio;
            dest.Pedido.InfPedidoCancelamento.CodigoCancelamento = orig.CancelarNfseEnvio.Pedido.InfPedidoCancelamento.CodigoCancelamento;
            // Forced to true so XmlSerializer always emits CodigoCancelamento, even when the
            // source left its flag unset.
            dest.Pedido.InfPedidoCancelamento.CodigoCancelamentoSpecified = true;

            return dest;

        }



        public nfsetipos.CancelarNfseResposta ConverteCancelarNfseResposta(nfse_castanhal203.CancelarNfseResposta orig)
        {
            nfsetipos.CancelarNfseResposta dest = new nfsetipos.CancelarNfseResposta();

            if (orig.Item.GetType() == typeof(nfse_castanhal203.ListaMensagemRetorno))
            {
                dest.Item = new nfsetipos.ListaMensagemRetorno();
                ConverteListaMensagemRetorno(((nfse_castanhal203.ListaMensagemRetorno)orig.Item), ((nfsetipos.ListaMensagemRetorno)(dest.Item)));
            }
            if (orig.Item.GetType() == typeof(nfse_castanhal203.tcRetCancelamento))
            {
                // A tcRetCancelamento becomes a one-element cancellation array with versao 2.03.
                nfsetipos.tcCancelamentoNfse[] lote_canc_nfse = new nfsetipos.tcCancelamentoNfse[1];

                lote_canc_nfse[0] = new nfsetipos.tcCancelamentoNfse();
                lote_canc_nfse[0].versao = "2.03";
                nfsetipos.tcConfirmacaoCancelamento confirCancel = new nfsetipos.tcConfirmacaoCancelamento();
                nfse_castanhal203.tcConfirmacaoCancelamento orig_confirCancel = ((nfse_castanhal203.tcRetCancelamento)orig.Item).NfseCancelamento.Confirmacao;

                confirCancel.Pedido = new nfsetipos.tcPedidoCancelamento();
                confirCancel.Pedido.InfPedidoCancelamento = new nfsetipos.tcInfPedidoCancelamento();
                confirCancel.Pedido.InfPedidoCancelamento.Id = orig_confirCancel.Pedido.InfPedidoCancelamento.Id;
                confirCancel.Pedido.InfPedidoCancelamento.CodigoCancelamento = orig_confirCancel.Pedido.InfPedidoCancelamento.CodigoCancelamento;
                confirCancel.Pedido.InfPedidoCancelamento.CodigoCancelamentoSpecified = true;
                confirCancel.Pedido.InfPedidoCancelamento.IdentificacaoNfse = new nfsetipos.tcIdentificacaoNfse();
                confirCancel.Pedido.InfPedidoCancelamento.IdentificacaoNfse.CpfCnpj = new nfsetipos.tcCpfCnpj();
                // The identification is always marked as Cnpj, whatever choice the reply used.
                confirCancel.Pedido.InfPedidoCancelamento.IdentificacaoNfse.CpfCnpj.ItemElementName = nfsetipos.ItemChoiceType.Cnpj;
                confirCancel.Pedido.InfPedidoCancelamento.IdentificacaoNfse.CpfCnpj.Item = orig_confirCancel.Pedido.InfPedidoCancelamento.IdentificacaoNfse.CpfCnpj.Item;
                confirCancel.Pedido.InfPedidoCancelamento.IdentificacaoNfse.InscricaoMunicipal = orig_confirCancel.Pedido.InfPedidoCancelamento.IdentificacaoNfse.InscricaoMunicipal;
                confirCancel.Pedido.InfPedidoCancelamento.IdentificacaoNfse.CodigoMunicipio = orig_confirCancel.Pedido.InfPedidoCancelamento.IdentificacaoNfse.CodigoMunicipio;
                confirCancel.Pedido.InfPedidoCancelamento.IdentificacaoNfse.Numero = orig_confirCancel.Pedido.InfPedidoCancelamento.IdentificacaoNfse.Numero;
                confirCancel.DataHora = orig_confirCancel.DataHora;

                lote_canc_nfse[0].Confirmacao = confirCancel;
                dest.Item = lote_canc_nfse;
            }


            return dest;
        }


        /* ============================================================================== */
        /* FUNCOES PRIVADAS                                                               */
        /* ============================================================================== */



        private void ConverteListaMensagemRetorno(nfse_castanhal203.ListaMensagemRetorno orig, nfsetipos.ListaMensagemRetorno dest)
        {
            // A null or empty source list leaves dest.MensagemRetorno untouched. Otherwise each
            // message is copied, in order, into a new array of the same length.
            if (orig.MensagemRetorno == null || orig.MensagemRetorno.Length == 0) return;
            dest.MensagemRetorno = new nfsetipos.tcMensagemRetorno[orig.MensagemRetorno.Length];
            for (int i = 0; i < orig.MensagemRetorno.Length; i++)
            {
                dest.MensagemRetorno[i] = new nfsetipos.tcMensagemRetorno();
                dest.MensagemRetorno[i].Codigo = orig.MensagemRetorno[i].Codigo;
                dest.MensagemRetorno[i].Mensagem = orig.MensagemRetorno[i].Mensagem;
                dest.MensagemRetorno[i].Correcao = orig.MensagemRetorno[i].Correcao;

            }
        }

        private void ConverteListaMensagemRetornoLote(nfse_castanhal203.ListaMensagemRetornoLote orig, nfsetipos.ListaMensagemRetornoLote dest)
        {
            // Same pattern for lot messages, which also carry the RPS identification; each source
            // entry must have IdentificacaoRps, or the copy throws.
            if (orig.MensagemRetorno == null || orig.MensagemRetorno.Length == 0) return;
            dest.MensagemRetorno = new nfsetipos.tcMensagemRetornoLote[orig.MensagemRetorno.Length];
            for (int i = 0; i < orig.MensagemRetorno.Length; i++)
            {
                dest.MensagemRetorno[i] = new nfsetipos.tcMensagemRetornoLote();
                dest.MensagemRetorno[i].IdentificacaoRps = new nfsetipos.tcIdentificacaoRps();
                dest.MensagemRetorno[i].IdentificacaoRps.Numero = orig.MensagemRetorno[i].IdentificacaoRps.Numero;
                dest.MensagemRetorno[i].IdentificacaoRps.Serie = orig.MensagemRetorno[i].IdentificacaoRps.Serie;
                dest.MensagemRetorno[i].IdentificacaoRps.Tipo = orig.MensagemRetorno[i].IdentificacaoRps.Tipo;
                dest.MensagemRetorno[i].Codigo = orig.MensagemRetorno[i].Codigo;
                dest.MensagemRetorno[i].Mensagem = orig.MensagemRetorno[i].Mensagem;


            }
        }

        /// <summary>
        /// Fills an existing generic InfNfse from the schema one. When DeclaracaoPrestacaoServico
        /// is absent, it returns after the header, values, provider address and generating body,
        /// leaving the declaration unset. NfseSubstituida, OutrasInformacoes, Intermediario and
        /// ConstrucaoCivil are always set to null. PrestadorServico must be present, since its
        /// Endereco is read without a check.
        /// </summary>
        void ConverteNfse(nfse_castanhal203.tcInfNfse nfseOrig, nfsetipos.tcInfNfse nfseDest)
        {
            nfseDest.Id = nfseOrig.Id;
            nfseDest.Numero = nfseOrig.Numero;
            nfseDest.CodigoVerificacao = nfseOrig.CodigoVerificacao;
            nfseDest.DataEmissao = nfseOrig.DataEmissao;
            nfseDest.NfseSubstituida = null;

            nfseDest.OutrasInformacoes = null;

            // Net values are copied only when present; ValorLiquidoNfse is copied without a
            // Specified flag.
            if (nfseOrig.ValoresNfse != null)
            {
                nfseDest.ValoresNfse = new nfsetipos.tcValoresNfse();
                nfseDest.ValoresNfse.BaseCalculo = nfseOrig.ValoresNfse.BaseCalculo;
                nfseDest.ValoresNfse.BaseCalculoSpecified = nfseOrig.ValoresNfse.BaseCalculoSpecified;
                nfseDest.ValoresNfse.Aliquota = nfseOrig.ValoresNfse.Aliquota;
                nfseDest.ValoresNfse.AliquotaSpecified = nfseOrig.ValoresNfse.AliquotaSpecified;
                nfseDest.ValoresNfse.ValorIss = nfseOrig.ValoresNfse.ValorIss;
                nfseDest.ValoresNfse.ValorIssSpecified = nfseOrig.ValoresNfse.ValorIssSpecified;
                nfseDest.ValoresNfse.ValorLiquidoNfse = nfseOrig.ValoresNfse.ValorLiquidoNfse;
            }


            nfseDest.ValorCredito = nfseOrig.ValorCredito;
            nfseDest.ValorCreditoSpecified = nfseOrig.ValorCreditoSpecified;



            if (nfseOrig.PrestadorServico.Endereco != null)
            {
                nfseDest.EnderecoPrestadorServico = new nfsetipos.tcEndereco();
                nfseDest.EnderecoPrestadorServico.Endereco = nfseOrig.PrestadorServico.Endereco.Endereco;
                nfseDest.EnderecoPrestadorServico.Numero = nfseOrig.PrestadorServico.Endereco.Numero;
                nfseDest.EnderecoPrestadorServico.Complemento = nfseOrig.PrestadorServico.Endereco.Complemento;
                nfseDest.EnderecoPrestadorServico.Bairro = nfseOrig.PrestadorServico.Endereco.Bairro;
                nfseDest.EnderecoPrestadorServico.CodigoMunicipioSpecified = nfseOrig.PrestadorServico.Endereco.CodigoMunicipioSpecified;
                nfseDest.EnderecoPrestadorServico.CodigoMunicipio = nfseOrig.PrestadorServico.Endereco.CodigoMunicipio;
                // Uf becomes the enum member's name through ToString, so tsUf.PA gives PA.
                nfseDest.EnderecoPrestadorServico.Uf = nfseOrig.PrestadorServico.Endereco.Uf.ToString();
                // CodigoPais is text in the schema address and a number in the generic one.
                // Convert.ToInt32 turns null into 0 and throws on non-numeric text.
                // CodigoPaisSpecified is then set to false, so the converted number is not
                // serialized.
                nfseDest.EnderecoPrestadorServico.CodigoPais = Convert.ToInt32(nfseOrig.PrestadorServico.Endereco.CodigoPais);
                nfseDest.EnderecoPrestadorServico.CodigoPaisSpecified = false;
                nfseDest.EnderecoPrestadorServico.Cep = nfseOrig.PrestadorServico.Endereco.Cep;
            }
            if (nfseOrig.OrgaoGerador != null)
            {
                nfseDest.OrgaoGerador = new nfsetipos.tcIdentificacaoOrgaoGerador();
                nfseDest.OrgaoGerador.CodigoMunicipio = nfseOrig.OrgaoGerador.CodigoMunicipio;
                nfseDest.OrgaoGerador.Uf = nfseOrig.OrgaoGerador.Uf.ToString();
            }

            // Without a declaration, the RPS, service, provider and customer blocks stay unset.
            if (nfseOrig.DeclaracaoPrestacaoServico == null) return;

            nfseDest.DeclaracaoPrestacaoServico = new nfsetipos.tcDeclaracaoPrestacaoServico();
            nfseDest.DeclaracaoPrestacaoServico.InfDeclaracaoPrestacaoServico = new nfsetipos.tcInfDeclaracaoPrestacaoServico();
            nfsetipos.tcInfDeclaracaoPrestacaoServico dest = nfseDest.DeclaracaoPrestacaoServico.InfDeclaracaoPrestacaoServico;
            nfse_castanhal203.tcInfDeclaracaoPrestacaoServico orig = nfseOrig.DeclaracaoPrestacaoServico.InfDeclaracaoPrestacaoServico;
            dest.Rps = new nfsetipos.tcInfRps();
            dest.Rps.IdentificacaoRps = new nfsetipos.tcIdentificacaoRps();
            dest.Rps.IdentificacaoRps.Numero = orig.Rps.IdentificacaoRps.Numero;
            dest.Rps.IdentificacaoRps.Serie = orig.Rps.IdentificacaoRps.Serie;
            dest.Rps.IdentificacaoRps.Tipo = orig.Rps.IdentificacaoRps.Tipo;
            dest.Rps.DataEmissao = orig.Rps.DataEmissao;
            // Status is written as 1 and RpsSubstituido as null, regardless of the reply.
            dest.Rps.Status = 1;
            dest.Rps.RpsSubstituido = null;
            dest.Competencia = orig.Competencia;

            if (orig.Servico != null)
            {
                dest.Servico = new nfsetipos.tcDadosServico();
                nfse_castanhal203.tcDadosServico origServico = orig.Servico;
                nfsetipos.tcDadosServico destServico = dest.Servico;


                // Amounts are copied with their Specified flags, so optional values stay absent
                // when the reply left them out.
                if (origServico.Valores != null)
                {
                    dest.Servico.Valores = new nfsetipos.tcValoresDeclaracaoServico();
                    nfse_castanhal203.tcValoresDeclaracaoServico origValores = origServico.Valores;
                    nfsetipos.tcValoresDeclaracaoServico destValores = destServico.Valores;
                    destValores.ValorServicos = origValores.ValorServicos;

                    destValores.ValorDeducoesSpecified = origValores.ValorDeducoesSpecified;
                    destValores.ValorDeducoes = origValores.ValorDeducoes;
                    destValores.ValorPisSpecified = origValores.ValorPisSpecified;
                    destValores.ValorPis = origValores.ValorPis;
                    destValores.ValorCofinsSpecified = origValores.ValorCofinsSpecified;
                    destValores.ValorCofins = origValores.ValorCofins;
                    destValores.ValorInssSpecified = origValores.ValorInssSpecified;
                    destValores.ValorInss = origValores.ValorInss;
                    destValores.ValorIrSpecified = origValores.ValorIrSpecified;
                    destValores.ValorIr = origValores.ValorIr;
                    destValores.ValorCsllSpecified = origValores.ValorCsllSpecified;
                    destValores.ValorCsll = origValores.ValorCsll;
                    destValores.OutrasRetencoesSpecified = origValores.OutrasRetencoesSpecified;
                    destValores.OutrasRetencoes = origValores.OutrasRetencoes;
                    destValores.ValorIssSpecified = origValores.ValorIssSpecified;
                    destValores.ValorIss = origValores.ValorIss;
                    destValores.AliquotaSpecified = origValores.AliquotaSpecified;
                    destValores.Aliquota = origValores.Aliquota;
                    destValores.DescontoIncondicionadoSpecified = origValores.DescontoIncondicionadoSpecified;
                    destValores.DescontoIncondicionado = origValores.DescontoIncondicionado;
                    destValores.DescontoCondicionadoSpecified = origValores.DescontoCondicionadoSpecified;
                    destValores.DescontoCondicionado = origValores.DescontoCondicionado;

                }
                destServico.IssRetido = origServico.IssRetido;
                destServico.ResponsavelRetencaoSpecified = origServico.ResponsavelRetencaoSpecified;
                destServico.ResponsavelRetencao = origServico.ResponsavelRetencao;
                // Turns the enum back into its schema text: the member name is looked up as a
                // field and its XmlEnumAttribute name is taken. The result matches what
                // XmlSerializer would write. A member without that attribute makes the [0] index
                // throw.
                destServico.ItemListaServico = ((XmlEnumAttribute)typeof(nfse_castanhal203.tsItemListaServico).GetField(origServico.ItemListaServico.ToString()).GetCustomAttributes(typeof(XmlEnumAttribute), false)[0]).Name;
                destServico.CodigoCnaeSpecified = origServico.CodigoCnaeSpecified;
                destServico.CodigoCnae = origServico.CodigoCnae;
                destServico.CodigoTributacaoMunicipio = origServico.CodigoTributacaoMunicipio;
                destServico.Discriminacao = origServico.Discriminacao;
                destServico.CodigoMunicipio = origServico.CodigoMunicipio;
                //Brasil = 1058
                if (origServico.CodigoPais != null && origServico.CodigoPais.Trim() != "1058")
                {
                    // Unlike the request conversion, this test reads the source's own CodigoPais,
                    // so a reply with 1058 or no country leaves the generic CodigoPais unassigned.
                    destServico.CodigoPais = origServico.CodigoPais;
                }
                destServico.ExigibilidadeISS = origServico.ExigibilidadeISS;
                // MunicipioIncidencia and its flag are copied as received; the ExigibilidadeISS
                // rule used when sending is not applied here.
                destServico.MunicipioIncidenciaSpecified = origServico.MunicipioIncidenciaSpecified;
                destServico.MunicipioIncidencia = origServico.MunicipioIncidencia;
                destServico.NumeroProcesso = origServico.NumeroProcesso;

            }

            if (orig.Prestador != null)
            {
                dest.Prestador = new nfsetipos.tcIdentificacaoPrestador();
                dest.Prestador.CpfCnpj = new nfsetipos.tcCpfCnpj();
                // The provider identification is always labeled Cnpj, even if the reply used Cpf.
                dest.Prestador.CpfCnpj.ItemElementName = nfsetipos.ItemChoiceType.Cnpj;
                dest.Prestador.CpfCnpj.Item = orig.Prestador.CpfCnpj.Item;
                dest.Prestador.InscricaoMunicipal = orig.Prestador.InscricaoMunicipal;
            }

            if (orig.Tomador != null)
            {
                dest.Tomador = new nfsetipos.tcDadosTomador();
                // IdentificacaoTomador and its CpfCnpj are read without null checks whenever a
                // Tomador exists.
                dest.Tomador.IdentificacaoTomador = new nfsetipos.tcIdentificacaoTomador();
                dest.Tomador.IdentificacaoTomador.CpfCnpj = new nfsetipos.tcCpfCnpj();
                // Cnpj stays Cnpj and any other choice is treated as Cpf.
                dest.Tomador.IdentificacaoTomador.CpfCnpj.ItemElementName = (orig.Tomador.IdentificacaoTomador.CpfCnpj.ItemElementName == nfse_castanhal203.ItemChoiceType.Cnpj) ? nfsetipos.ItemChoiceType.Cnpj : nfsetipos.ItemChoiceType.Cpf;
                dest.Tomador.IdentificacaoTomador.CpfCnpj.Item = orig.Tomador.IdentificacaoTomador.CpfCnpj.Item;
                dest.Tomador.IdentificacaoTomador.InscricaoMunicipal = orig.Tomador.IdentificacaoTomador.InscricaoMunicipal;
                dest.Tomador.RazaoSocial = orig.Tomador.RazaoSocial;
                if (orig.Tomador.Endereco != null)
                {
                    dest.Tomador.Endereco = new nfsetipos.tcEndereco();
                    dest.Tomador.Endereco.Endereco = orig.Tomador.Endereco.Endereco;
                    dest.Tomador.Endereco.Numero = orig.Tomador.Endereco.Numero;
                    dest.Tomador.Endereco.Complemento = orig.Tomador.Endereco.Complemento;
                    dest.Tomador.Endereco.Bairro = orig.Tomador.Endereco.Bairro;
                    dest.Tomador.Endereco.CodigoMunicipioSpecified = orig.Tomador.Endereco.CodigoMunicipioSpecified;
                    dest.Tomador.Endereco.CodigoMunicipio = orig.Tomador.Endereco.CodigoMunicipio;
                    // As with the provider address, Uf becomes the enum name, CodigoPais goes
                    // through Convert.ToInt32, and CodigoPaisSpecified is set to false so the
                    // country is not serialized.
                    dest.Tomador.Endereco.Uf = orig.Tomador.Endereco.Uf.ToString();
                    dest.Tomador.Endereco.CodigoPaisSpecified = false;
                    dest.Tomador.Endereco.CodigoPais = Convert.ToInt32(orig.Tomador.Endereco.CodigoPais);
                    dest.Tomador.Endereco.Cep = orig.Tomador.Endereco.Cep.ToString();
                }
                if (orig.Tomador.Contato != null)
                {
                    dest.Tomador.Contato = new nfsetipos.tcContato();
                    dest.Tomador.Contato.Email = orig.Tomador.Contato.Email;
                    dest.Tomador.Contato.Telefone = orig.Tomador.Contato.Telefone;
                }
            }
            dest.Intermediario = null;
            dest.ConstrucaoCivil = null;
            // The special regime, the Simples Nacional option and the fiscal incentive are copied
            // even when Servico, Prestador or Tomador was absent.
            dest.RegimeEspecialTributacaoSpecified = orig.RegimeEspecialTributacaoSpecified;
            dest.RegimeEspecialTributacao = orig.RegimeEspecialTributacao;
            dest.OptanteSimplesNacional = orig.OptanteSimplesNacional;
            dest.IncentivoFiscal = orig.IncentivoFiscal;

        }

        public nfse_castanhal203.tsUf SelecionaUF(string estado)
        {
            // Compares the upper-cased input with each of the 27 codes in turn, so "pa" matches
            // PA. Any other text, including an empty string, returns DF, and a null argument
            // throws on ToUpper.
            if (estado.ToUpper().Equals("AC")) return nfse_castanhal203.tsUf.AC;
            if (estado.ToUpper().Equals("AL")) return nfse_castanhal203.tsUf.AL;
            if (estado.ToUpper().Equals("AM")) return nfse_castanhal203.tsUf.AM;
            if (estado.ToUpper().Equals("AP")) return nfse_castanhal203.tsUf.AP;
            if (estado.ToUpper().Equals("BA")) return nfse_castanhal203.tsUf.BA;
            if (estado.ToUpper().Equals("CE")) return nfse_castanhal203.tsUf.CE;
            if (estado.ToUpper().Equals("DF")) return nfse_castanhal203.tsUf.DF;
            if (estado.ToUpper().Equals("ES")) return nfse_castanhal203.tsUf.ES;
            if (estado.ToUpper().Equals("GO")) return nfse_castanhal203.tsUf.GO;
            if (estado.ToUpper().Equals("MA")) return nfse_castanhal203.tsUf.MA;
            if (estado.ToUpper().Equals("MG")) return nfse_castanhal203.tsUf.MG;
            if (estado.ToUpper().Equals("MS")) return nfse_castanhal203.tsUf.MS;
            if (estado.ToUpper().Equals("MT")) return nfse_castanhal203.tsUf.MT;
            if (estado.ToUpper().Equals("PA")) return nfse_castanhal203.tsUf.PA;
            if (estado.ToUpper().Equals("PB")) return nfse_castanhal203.tsUf.PB;
            if (estado.ToUpper().Equals("PE")) return nfse_castanhal203.tsUf.PE;
            if (estado.ToUpper().Equals("PI")) return nfse_castanhal203.tsUf.PI;
            if (estado.ToUpper().Equals("PR")) return nfse_castanhal203.tsUf.PR;
            if (estado.ToUpper().Equals("RJ")) return nfse_castanhal203.tsUf.RJ;
            if (estado.ToUpper().Equals("RN")) return nfse_castanhal203.tsUf.RN;
            if (estado.ToUpper().Equals("RO")) return nfse_castanhal203.tsUf.RO;
            if (estado.ToUpper().Equals("RR")) return nfse_castanhal203.tsUf.RR;
            if (estado.ToUpper().Equals("RS")) return nfse_castanhal203.tsUf.RS;
            if (estado.ToUpper().Equals("SC")) return nfse_castanhal203.tsUf.SC;
            if (estado.ToUpper().Equals("SE")) return nfse_castanhal203.tsUf.SE;
            if (estado.ToUpper().Equals("SP")) return nfse_castanhal203.tsUf.SP;
            if (estado.ToUpper().Equals("TO")) return nfse_castanhal203.tsUf.TO;
            return nfse_castanhal203.tsUf.DF;
        }

        public nfse_castanhal203.tsItemListaServico RetornaItemListaServico(string item)
        {
            // Exact, case-sensitive match on the dotted NN.NN form, so "07.09" gives Item0709.
            // Codes missing from the list, such as 07.14, 07.15 or 13.01, text without the dot
            // like "0709", and null all fall to the default.
            switch (item)
            {
                case "01.01":
                    return nfse_castanhal203.tsItemListaServico.Item0101;
                case "01.02":
                    return nfse_castanhal203.tsItemListaServico.Item0102;
                case "01.03":
                    return nfse_castanhal203.tsItemListaServico.Item0103;
                case "01.04":
                    return nfse_castanhal203.tsItemListaServico.Item0104;
                case "01.05":
                    return nfse_castanhal203.tsItemListaServico.Item0105;
                case "01.06":
                    return nfse_castanhal203.tsItemListaServico.Item0106;
                case "01.07":
                    return nfse_castanhal203.tsItemListaServico.Item0107;
                case "01.08":
                    return nfse_castanhal203.tsItemListaServico.Item0108;
                case "02.01":
                    return nfse_castanhal203.tsItemListaServico.Item0201;
                case "03.02":
                    return nfse_castanhal203.tsItemListaServico.Item0302;
                case "03.03":
                    return nfse_castanhal203.tsItemListaServico.Item0303;
                case "03.04":
                    return nfse_castanhal203.tsItemListaServico.Item0304;
                case "03.05":
                    return nfse_castanhal203.tsItemListaServico.Item0305;
                case "04.01":
                    return nfse_castanhal203.tsItemListaServico.Item0401;
                case "04.02":
                    return nfse_castanhal203.tsItemListaServico.Item0402;
                case "04.03":
                    return nfse_castanhal203.tsItemListaServico.Item0403;
                case "04.04":
                    return nfse_castanhal203.tsItemListaServico.Item0404;
                case "04.05":
                    return nfse_castanhal203.tsItemListaServico.Item0405;
                case "04.06":
                    return nfse_castanhal203.tsItemListaServico.Item0406;
                case "04.07":
                    return nfse_castanhal203.tsItemListaServico.Item0407;
                case "04.08":
                    return nfse_castanhal203.tsItemListaServico.Item0408;
                case "04.09":
                    return nfse_castanhal203.tsItemListaServico.Item0409;
                case "04.10":
                    return nfse_castanhal203.tsItemListaServico.Item0410;
                case "04.11":
                    return nfse_castanhal203.tsItemListaServico.Item0411;
                case "04.12":
                    return nfse_castanhal203.tsItemListaServico.Item0412;
                case "04.13":
                    return nfse_castanhal203.tsItemListaServico.Item0413;
                case "04.14":
                    return nfse_castanhal203.tsItemListaServico.Item0414;
                case "04.15":
                    return nfse_castanhal203.tsItemListaServico.Item0415;
                case "04.16":
                    return nfse_castanhal203.tsItemListaServico.Item0416;
                case "04.17":
                    return nfse_castanhal203.tsItemListaServico.Item0417;
                case "04.18":
                    return nfse_castanhal203.tsItemListaServico.Item0418;
                case "04.19":
                    return nfse_castanhal203.tsItemListaServico.Item0419;
                case "04.20":
                    return nfse_castanhal203.tsItemListaServico.Item0420;
                case "04.21":
                    return nfse_castanhal203.tsItemListaServico.Item0421;
                case "04.22":
                    return nfse_castanhal203.tsItemListaServico.Item0422;
                case "04.23":
                    return nfse_castanhal203.tsItemListaServico.Item0423;
                case "05.01":
                    return nfse_castanhal203.tsItemListaServico.Item0501;
                case "05.02":
                    return nfse_castanhal203.tsItemListaServico.Item0502;
                case "05.03":
                    return nfse_castanhal203.tsItemListaServico.Item0503;
                case "05.04":
                    return nfse_castanhal203.tsItemListaServico.Item0504;
                case "05.05":
                    return nfse_castanhal203.tsItemListaServico.Item0505;
                case "05.06":
                    return nfse_castanhal203.tsItemListaServico.Item0506;
                case "05.07":
                    return nfse_castanhal203.tsItemListaServico.Item0507;
                case "05.08":
                    return nfse_castanhal203.tsItemListaServico.Item0508;
                case "05.09":
                    return nfse_castanhal203.tsItemListaServico.Item0509;
                case "06.01":
                    return nfse_castanhal203.tsItemListaServico.Item0601;
                case "06.02":
                    return nfse_castanhal203.tsItemListaServico.Item0602;
                case "06.03":
                    return nfse_castanhal203.tsItemListaServico.Item0603;
                case "06.04":
                    return nfse_castanhal203.tsItemListaServico.Item0604;
                case "06.05":
                    return nfse_castanhal203.tsItemListaServico.Item0605;
                case "07.01":
                    return nfse_castanhal203.tsItemListaServico.Item0701;
                case "07.02":
                    return nfse_castanhal203.tsItemListaServico.Item0702;
                case "07.03":
                    return nfse_castanhal203.tsItemListaServico.Item0703;
                case "07.04":
                    return nfse_castanhal203.tsItemListaServico.Item0704;
                case "07.05":
                    return nfse_castanhal203.tsItemListaServico.Item0705;
                case "07.06":
                    return nfse_castanhal203.tsItemListaServico.Item0706;
                case "07.07":
                    return nfse_castanhal203.tsItemListaServico.Item0707;
                case "07.08":
                    return nfse_castanhal203.tsItemListaServico.Item0708;
                case "07.09":
                    return nfse_castanhal203.tsItemListaServico.Item0709;
                case "07.10":
                    return nfse_castanhal203.tsItemListaServico.Item0710;
                case "07.11":
                    return nfse_castanhal203.tsItemListaServico.Item0711;
                case "07.12":
                    return nfse_castanhal203.tsItemListaServico.Item0712;
                case "07.13":
                    return nfse_castanhal203.tsItemListaServico.Item0713;
                case "07.16":
                    return nfse_castanhal203.tsItemListaServico.Item0716;
                case "07.17":
                    return nfse_castanhal203.tsItemListaServico.Item0717;
                case "07.18":
                    return nfse_castanhal203.tsItemListaServico.Item0718;
                case "07.19":
                    return nfse_castanhal203.tsItemListaServico.Item0719;
                case "07.20":
                    return nfse_castanhal203.tsItemListaServico.Item0720;
                case "07.21":
                    return nfse_castanhal203.tsItemListaServico.Item0721;
                case "07.22":
                    return nfse_castanhal203.tsItemListaServico.Item0722;
                case "08.01":
                    return nfse_castanhal203.tsItemListaServico.Item0801;
                case "08.02":
                    return nfse_castanhal203.tsItemListaServico.Item0802;
                case "09.01":
                    return nfse_castanhal203.tsItemListaServico.Item0901;
                case "09.02":
                    return nfse_castanhal203.tsItemListaServico.Item0902;
                case "09.03":
                    return nfse_castanhal203.tsItemListaServico.Item0903;
                case "10.01":
                    return nfse_castanhal203.tsItemListaServico.Item1001;
                case "10.02":
                    return nfse_castanhal203.tsItemListaServico.Item1002;
                case "10.03":
                    return nfse_castanhal203.tsItemListaServico.Item1003;
                case "10.04":
                    return nfse_castanhal203.tsItemListaServico.Item1004;
                case "10.05":
                    return nfse_castanhal203.tsItemListaServico.Item1005;
                case "10.06":
                    return nfse_castanhal203.tsItemListaServico.Item1006;
                case "10.07":
                    return nfse_castanhal203.tsItemListaServico.Item1007;
                case "10.08":
                    return nfse_castanhal203.tsItemListaServico.Item1008;
                case "10.09":
                    return nfse_castanhal203.tsItemListaServico.Item1009;
                case "10.10":
                    return nfse_castanhal203.tsItemListaServico.Item1010;
                case "11.01":
                    return nfse_castanhal203.tsItemListaServico.Item1101;
                case "11.02":
                    return nfse_castanhal203.tsItemListaServico.Item1102;
                case "11.03":
                    return nfse_castanhal203.tsItemListaServico.Item1103;
                case "11.04":
                    return nfse_castanhal203.tsItemListaServico.Item1104;
                case "12.01":
                    return nfse_castanhal203.tsItemListaServico.Item1201;
                case "12.02":
                    return nfse_castanhal203.tsItemListaServico.Item1202;
                case "12.03":
                    return nfse_castanhal203.tsItemListaServico.Item1203;
                case "12.04":
                    return nfse_castanhal203.tsItemListaServico.Item1204;
                case "12.05":
                    return nfse_castanhal203.tsItemListaServico.Item1205;
                case "12.06":
                    return nfse_castanhal203.tsItemListaServico.Item1206;
                case "12.07":
                    return nfse_castanhal203.tsItemListaServico.Item1207;
                case "12.08":
                    return nfse_castanhal203.tsItemListaServico.Item1208;
                case "12.09":
                    return nfse_castanhal203.tsItemListaServico.Item1209;
                case "12.10":
                    return nfse_castanhal203.tsItemListaServico.Item1210;
                case "12.11":
                    return nfse_castanhal203.tsItemListaServico.Item1211;
                case "12.12":
                    return nfse_castanhal203.tsItemListaServico.Item1212;
                case "12.13":
                    return nfse_castanhal203.tsItemListaServico.Item1213;
                case "12.14":
                    return nfse_castanhal203.tsItemListaServico.Item1214;
                case "12.15":
                    return nfse_castanhal203.tsItemListaServico.Item1215;
                case "12.16":
                    return nfse_castanhal203.tsItemListaServico.Item1216;
                case "12.17":
                    return nfse_castanhal203.tsItemListaServico.Item1217;
                case "13.02":
                    return nfse_castanhal203.tsItemListaServico.Item1302;
                case "13.03":
                    return nfse_castanhal203.tsItemListaServico.Item1303;
                case "13.04":
                    return nfse_castanhal203.tsItemListaServico.Item1304;
                case "13.05":
                    return nfse_castanhal203.tsItemListaServico.Item1305;
                case "14.01":
                    return nfse_castanhal203.tsItemListaServico.Item1401;
                case "14.02":
                    return nfse_castanhal203.tsItemListaServico.Item1402;
                case "14.03":
                    return nfse_castanhal203.tsItemListaServico.Item1403;
                case "14.04":
                    return nfse_castanhal203.tsItemListaServico.Item1404;
                case "14.05":
                    return nfse_castanhal203.tsItemListaServico.Item1405;
                case "14.06":
                    return nfse_castanhal203.tsItemListaServico.Item1406;
                case "14.07":
                    return nfse_castanhal203.tsItemListaServico.Item1407;
                case "14.08":
                    return nfse_castanhal203.tsItemListaServico.Item1408;
                case "14.09":
                    return nfse_castanhal203.tsItemListaServico.Item1409;
                case "14.10":
                    return nfse_castanhal203.tsItemListaServico.Item1410;
                case "14.11":
                    return nfse_castanhal203.tsItemListaServico.Item1411;
                case "14.12":
                    return nfse_castanhal203.tsItemListaServico.Item1412;
                case "14.13":
                    return nfse_castanhal203.tsItemListaServico.Item1413;
                case "15.01":
                    return nfse_castanhal203.tsItemListaServico.Item1501;
                case "15.02":
                    return nfse_castanhal203.tsItemListaServico.Item1502;
                case "15.03":
                    return nfse_castanhal203.tsItemListaServico.Item1503;
                case "15.04":
                    return nfse_castanhal203.tsItemListaServico.Item1504;
                case "15.05":
                    return nfse_castanhal203.tsItemListaServico.Item1505;
                case "15.06":
                    return nfse_castanhal203.tsItemListaServico.Item1506;
                case "15.07":
                    return nfse_castanhal203.tsItemListaServico.Item1507;
                case "15.08":
                    return nfse_castanhal203.tsItemListaServico.Item1508;
                case "15.09":
                    return nfse_castanhal203.tsItemListaServico.Item1509;
                case "15.10":
                    return nfse_castanhal203.tsItemListaServico.Item1510;
                case "15.11":
                    return nfse_castanhal203.tsItemListaServico.Item1511;
                case "15.12":
                    return nfse_castanhal203.tsItemListaServico.Item1512;
                case "15.13":
                    return nfse_castanhal203.tsItemListaServico.Item1513;
                case "15.14":
                    return nfse_castanhal203.tsItemListaServico.Item1514;
                case "15.15":
                    return nfse_castanhal203.tsItemListaServico.Item1515;
                case "15.16":
                    return nfse_castanhal203.tsItemListaServico.Item1516;
                case "15.17":
                    return nfse_castanhal203.tsItemListaServico.Item1517;
                case "15.18":
                    return nfse_castanhal203.tsItemListaServico.Item1518;
                case "16.01":
                    return nfse_castanhal203.tsItemListaServico.Item1601;
                case "17.01":
                    return nfse_castanhal203.tsItemListaServico.Item1701;
                case "17.02":
                    return nfse_castanhal203.tsItemListaServico.Item1702;
                case "17.03":
                    return nfse_castanhal203.tsItemListaServico.Item1703;
                case "17.04":
                    return nfse_castanhal203.tsItemListaServico.Item1704;
                case "17.05":
                    return nfse_castanhal203.tsItemListaServico.Item1705;
                case "17.06":
                    return nfse_castanhal203.tsItemListaServico.Item1706;
                case "17.08":
                    return nfse_castanhal203.tsItemListaServico.Item1708;
                case "17.09":
                    return nfse_castanhal203.tsItemListaServico.Item1709;
                case "17.10":
                    return nfse_castanhal203.tsItemListaServico.Item1710;
                case "17.11":
                    return nfse_castanhal203.tsItemListaServico.Item1711;
                case "17.12":
                    return nfse_castanhal203.tsItemListaServico.Item1712;
                case "17.13":
                    return nfse_castanhal203.tsItemListaServico.Item1713;
                case "17.14":
                    return nfse_castanhal203.tsItemListaServico.Item1714;
                case "17.15":
                    return nfse_castanhal203.tsItemListaServico.Item1715;
                case "17.16":
                    return nfse_castanhal203.tsItemListaServico.Item1716;
                case "17.17":
                    return nfse_castanhal203.tsItemListaServico.Item1717;
                case "17.18":
                    return nfse_castanhal203.tsItemListaServico.Item1718;
                case "17.19":
                    return nfse_castanhal203.tsItemListaServico.Item1719;
                case "17.20":
                    return nfse_castanhal203.tsItemListaServico.Item1720;
                case "17.21":
                    return nfse_castanhal203.tsItemListaServico.Item1721;
                case "17.22":
                    return nfse_castanhal203.tsItemListaServico.Item1722;
                case "17.23":
                    return nfse_castanhal203.tsItemListaServico.Item1723;
                case "17.24":
                    return nfse_castanhal203.tsItemListaServico.Item1724;
                case "18.01":
                    return nfse_castanhal203.tsItemListaServico.Item1801;
                case "19.01":
                    return nfse_castanhal203.tsItemListaServico.Item1901;
                case "20.01":
                    return nfse_castanhal203.tsItemListaServico.Item2001;
                case "20.02":
                    return nfse_castanhal203.tsItemListaServico.Item2002;
                case "20.03":
                    return nfse_castanhal203.tsItemListaServico.Item2003;
                case "21.01":
                    return nfse_castanhal203.tsItemListaServico.Item2101;
                case "22.01":
                    return nfse_castanhal203.tsItemListaServico.Item2201;
                case "23.01":
                    return nfse_castanhal203.tsItemListaServico.Item2301;
                case "24.01":
                    return nfse_castanhal203.tsItemListaServico.Item2401;
                case "25.01":
                    return nfse_castanhal203.tsItemListaServico.Item2501;
                case "25.02":
                    return nfse_castanhal203.tsItemListaServico.Item2502;
                case "25.03":
                    return nfse_castanhal203.tsItemListaServico.Item2503;
                case "25.04":
                    return nfse_castanhal203.tsItemListaServico.Item2504;
                case "26.01":
                    return nfse_castanhal203.tsItemListaServico.Item2601;
                case "27.01":
                    return nfse_castanhal203.tsItemListaServico.Item2701;
                case "28.01":
                    return nfse_castanhal203.tsItemListaServico.Item2801;
                case "29.01":
                    return nfse_castanhal203.tsItemListaServico.Item2901;
                case "30.01":
                    return nfse_castanhal203.tsItemListaServico.Item3001;
                case "31.01":
                    return nfse_castanhal203.tsItemListaServico.Item3101;
                case "32.01":
                    return nfse_castanhal203.tsItemListaServico.Item3201;
                case "33.01":
                    return nfse_castanhal203.tsItemListaServico.Item3301;
                case "34.01":
                    return nfse_castanhal203.tsItemListaServico.Item3401;
                case "35.01":
                    return nfse_castanhal203.tsItemListaServico.Item3501;
                case "36.01":
                    return nfse_castanhal203.tsItemListaServico.Item3601;
                case "37.01":
                    return nfse_castanhal203.tsItemListaServico.Item3701;
                case "38.01":
                    return nfse_castanhal203.tsItemListaServico.Item3801;
                case "39.01":
                    return nfse_castanhal203.tsItemListaServico.Item3901;
                case "40.01":
                    return nfse_castanhal203.tsItemListaServico.Item4001;
                default:
                    // Unmatched codes are sent as item 01.01 rather than rejected.
                    return nfse_castanhal203.tsItemListaServico.Item0101;

            }
        }



        

        #region Transmite
        /* ============================================================================== */
        /* METODO Transmite                                                               */
        /* ============================================================================== */
        private string Transmite(string url, X509Certificate2 certificado, string operacao, string xml)
        {
            // Both declaration forms are removed because an XML declaration may only open a
            // document, and this payload goes inside the SOAP body. The root is then renamed for
            // the operation and moved under the nfse prefix. Finally the payload is wrapped in the
            // envelope and posted, and the raw reply text is returned.
            xml = xml.Replace("<?xml version=\"1.0\"?>", "");
            xml = xml.Replace("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>", "");
            if (operacao == "RecepcionarLoteRps")
            {
                // Replace changes every occurrence, not just the root tag: any element name or
                // text containing EnviarLoteRpsEnvio is renamed too. The two calls after it cover
                // the serializer's original root and the form BeltaroEnviarLoteRps already
                // rewrote, so either ends up as the same prefixed start tag.
                xml = xml.Replace("EnviarLoteRpsEnvio", "RecepcionarLoteRpsRequest");
                xml = xml.Replace("<RecepcionarLoteRpsRequest xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns=\"http://www.abrasf.org.br/nfse.xsd\">", "<nfse:RecepcionarLoteRpsRequest xmlns=\"http://www.abrasf.org.br/nfse.xsd\" xmlns:ns2=\"http://www.w3.org/2000/09/xmldsig#\">");
                xml = xml.Replace("<RecepcionarLoteRpsRequest xmlns=\"http://www.abrasf.org.br/nfse.xsd\" xmlns:ns2=\"http://www.w3.org/2000/09/xmldsig#\">", "<nfse:RecepcionarLoteRpsRequest xmlns=\"http://www.abrasf.org.br/nfse.xsd\" xmlns:ns2=\"http://www.w3.org/2000/09/xmldsig#\">");
                // Renames the end tag to match; the search text begins at the slash, so only the
                // closing tag is affected.
                xml = xml.Replace("/RecepcionarLoteRpsRequest", "/nfse:RecepcionarLoteRpsRequest");
            }
            // The same four steps for the lot query, whose root reaches here in the serializer's
            // original form.
            if (operacao == "ConsultarLoteRps")
            {
                xml = xml.Replace("ConsultarLoteRpsEnvio", "ConsultarLoteRpsRequest");
                xml = xml.Replace("<ConsultarLoteRpsRequest xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns=\"http://www.abrasf.org.br/nfse.xsd\">", "<nfse:ConsultarLoteRpsRequest xmlns=\"http://www.abrasf.org.br/nfse.xsd\" xmlns:ns2=\"http://www.w3.org/2000/09/xmldsig#\">");
                xml = xml.Replace("<ConsultarLoteRpsRequest xmlns=\"http://www.abrasf.org.br/nfse.xsd\" xmlns:ns2=\"http://www.w3.org/2000/09/xmldsig#\">", "<nfse:ConsultarLoteRpsRequest xmlns=\"http://www.abrasf.org.br/nfse.xsd\" xmlns:ns2=\"http://www.w3.org/2000/09/xmldsig#\">");
                xml = xml.Replace("/ConsultarLoteRpsRequest", "/nfse:ConsultarLoteRpsRequest");
            }
            // The same steps for the query by RPS.
            if (operacao == "ConsultarNfsePorRps")
            {
                xml = xml.Replace("ConsultarNfseRpsEnvio", "ConsultarNfsePorRpsRequest");
                xml = xml.Replace("<ConsultarNfsePorRpsRequest xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns=\"http://www.abrasf.org.br/nfse.xsd\">", "<nfse:ConsultarNfsePorRpsRequest xmlns=\"http://www.abrasf.org.br/nfse.xsd\" xmlns:ns2=\"http://www.w3.org/2000/09/xmldsig#\">");
                xml = xml.Replace("<ConsultarNfsePorRpsRequest xmlns=\"http://www.abrasf.org.br/nfse.xsd\" xmlns:ns2=\"http://www.w3.org/2000/09/xmldsig#\">", "<nfse:ConsultarNfsePorRpsRequest xmlns=\"http://www.abrasf.org.br/nfse.xsd\" xmlns:ns2=\"http://www.w3.org/2000/09/xmldsig#\">");
                xml = xml.Replace("/ConsultarNfsePorRpsRequest", "/nfse:ConsultarNfsePorRpsRequest");
            }

            // The same steps for a range query, selected by the operation name
            // ConsultarNfsePorFaixa.
            if (operacao == "ConsultarNfsePorFaixa")
            {
                xml = xml.Replace("ConsultarNfseFaixaEnvio", "ConsultarNfsePorFaixaRequest");
                xml = xml.Replace("<ConsultarNfsePorFaixaRequest xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns=\"http://www.abrasf.org.br/nfse.xsd\">", "<nfse:ConsultarNfsePorFaixaRequest xmlns=\"http://www.abrasf.org.br/nfse.xsd\" xmlns:ns2=\"http://www.w3.org/2000/09/xmldsig#\">");
                xml = xml.Replace("<ConsultarNfsePorFaixaRequest xmlns=\"http://www.abrasf.org.br/nfse.xsd\" xmlns:ns2=\"http://www.w3.org/2000/09/xmldsig#\">", "<nfse:ConsultarNfsePorFaixaRequest xmlns=\"http://www.abrasf.org.br/nfse.xsd\" xmlns:ns2=\"http://www.w3.org/2000/09/xmldsig#\">");
                xml = xml.Replace("/ConsultarNfsePorFaixaRequest", "/nfse:ConsultarNfsePorFaixaRequest");
            }

            // The same steps for cancellation, whose root arrives already rewritten by
            // BeltaroCancelarNfse.
            if (operacao == "CancelarNfse")
            {
                xml = xml.Replace("CancelarNfseEnvio", "CancelarNfseRequest");
                xml = xml.Replace("<CancelarNfseRequest xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns=\"http://www.abrasf.org.br/nfse.xsd\">", "<nfse:CancelarNfseRequest xmlns=\"http://www.abrasf.org.br/nfse.xsd\" xmlns:ns2=\"http://www.w3.org/2000/09/xmldsig#\">");
                xml = xml.Replace("<CancelarNfseRequest xmlns=\"http://www.abrasf.org.br/nfse.xsd\" xmlns:ns2=\"http://www.w3.org/2000/09/xmldsig#\">", "<nfse:CancelarNfseRequest xmlns=\"http://www.abrasf.org.br/nfse.xsd\" xmlns:ns2=\"http://www.w3.org/2000/09/xmldsig#\">");
                xml = xml.Replace("<CancelarNfseEnvio xmlns=\"http://www.abrasf.org.br/nfse.xsd\" xmlns:ns2=\"http://www.w3.org/2000/09/xmldsig#\">", "<nfse:CancelarNfseRequest xmlns=\"http://www.abrasf.org.br/nfse.xsd\" xmlns:ns2=\"http://www.w3.org/2000/09/xmldsig#\">");
                xml = xml.Replace("/CancelarNfseRequest", "/nfse:CancelarNfseRequest");
            }
            // The envelope declares the nfse prefix used on the renamed root, plus the nfse1 and
            // xd prefixes, and has an empty Header. The root declares the ABRASF namespace as
            // default, so its children stay in that namespace while the root sits under the nfse
            // prefix.
            string envio = "<soapenv:Envelope xmlns:soapenv=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:nfse=\"http://nfse.abrasf.org.br\" xmlns:nfse1=\"http://www.abrasf.org.br/nfse.xsd\" xmlns:xd=\"http://www.w3.org/2000/09/xmldsig#\"><soapenv:Header/><soapenv:Body>" + xml + "</soapenv:Body></soapenv:Envelope>";
            // The full envelope, including any signature, is logged before sending.
            Log.WriteLine("Soap: " + envio);


            HttpWebRequest httpRequest = (HttpWebRequest)WebRequest.Create(url);
            // The client certificate is attached only for URLs starting with https, compared
            // without regard to case; over http no certificate is added to the request.
            if (url.ToLower().StartsWith("https"))
            {
                httpRequest.ClientCertificates.Add(certificado);
            }
            httpRequest.Method = "POST";

            httpRequest.ContentType = "\ttext/xml;charset=UTF-8";
            // SOAPAction is sent with an empty value.
            httpRequest.Headers.Add("SOAPAction", "");

            System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();
            // ContentLength must be the byte count, not the character count: a payload containing
            // "ã" counts two UTF-8 bytes for that one character.
            byte[] bytes = encoding.GetBytes(envio);

            httpRequest.ContentLength = bytes.Length;
            // ContentLength has to be set before GetRequestStream. Closing the stream completes
            // the body before GetResponse is called.
            Stream requestStream = httpRequest.GetRequestStream();
            requestStream.Write(bytes, 0, bytes.Length);
            requestStream.Close();

            // GetResponse throws a WebException for an HTTP error status. A SOAP fault returned
            // with such a status therefore reaches the caller as an exception, not as reply text.
            WebResponse webResponse = httpRequest.GetResponse();

            StreamReader sr = new System.IO.StreamReader(webResponse.GetResponseStream());
            // The whole reply is read as one string and returned as is, envelope included, for the
            // callers to search by tag name.
            string resultado = sr.ReadToEnd();
            sr.Close();

            return resultado;

        }




        #endregion

        #region Funcoes Gerais

        public static string NumeroNotaPadraoAbrasf(string numeroABRASF)
        {
            // The year comes from the local clock at call time, so the same input gives different
            // results in different years.
            string aAno = DateTime.Now.Year.ToString();

            // Empty input becomes the year followed by eleven zeros, fifteen characters in all.
            if (numeroABRASF == "")
            {
                numeroABRASF = aAno + "0".PadRight(11, '0');
            }
            else
            {
                // Inputs of up to eight characters are left-padded to eleven and prefixed with the
                // year, so "123" becomes the year plus "00000000123". Inputs of nine or more
                // characters come back unchanged, and a null input throws on Length.
                if (numeroABRASF.Length < 9)
                {
                    numeroABRASF = aAno + numeroABRASF.PadLeft(11, '0');
                }
            }

            return numeroABRASF;

        }

        #endregion
    }

}
