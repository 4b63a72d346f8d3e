/*
 * Each xUnit test gets its own instance, so the field initializers pick a fresh loopback port and
 * the constructor starts ws_castanhal.Servico on it in homologation mode; batches, protocols and
 * note numbers therefore start at 1 in every test, and Dispose closes the listener. EnviaLote and
 * ConsultaLote go through the plugin with request files read by PluginTests.Le. ComResposta puts a
 * one-shot listener with a fixed body in place of the service. RespostaDoServico bypasses the
 * plugin's sending path and deserializes the raw reply, so the plugin's Converte methods can be
 * checked on their own.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Serialization;
using nfsecomum;
using nfsetipos;
using plugins;
using Xunit;

// Each operation through IPluginSolucao, as the integrator calls it, against the web-service
// stand-in opened on a free port of this process (a new one, with no notes, for each test).
public class OperacoesTests : IDisposable
{
    readonly IPluginSolucao plugin = new plugin_castanhal203();
    readonly string url = "http://localhost:" + PortaLivre() + "/";
    readonly ws_castanhal.Servico servico;

    public OperacoesTests()
    {
        // The url field's initializer has already run, so the port it chose is read back from it.
        // Passing false starts the service in homologation, so the note numbers it issues carry a
        // leading H.
        servico = new ws_castanhal.Servico(new Uri(url).Port, false);
        servico.Inicia();
    }

    public void Dispose()
    {
        // Closing the listener makes the service's GetContext call throw, and its background loop
        // returns.
        servico.Para();
    }

    /// <summary>
    /// Binding port 0 lets the operating system pick an unused port. The listener is stopped at
    /// once so HttpListener can bind that port afterwards.
    /// </summary>
    static int PortaLivre()
    {
        TcpListener ouvinte = new TcpListener(IPAddress.Loopback, 0);
        ouvinte.Start();
        int porta = ((IPEndPoint)ouvinte.LocalEndpoint).Port;
        ouvinte.Stop();
        return porta;
    }

    static XmlDocument Xml(string resposta)
    {
        XmlDocument doc = new XmlDocument();
        doc.LoadXml(resposta);
        return doc;
    }

    /// <summary>
    /// GetElementsByTagName matches the qualified name, so only unprefixed elements are found. i
    /// counts matches in document order, and a tag with no such match makes the call throw, which
    /// fails the test.
    /// </summary>
    static string Texto(XmlDocument doc, string tag, int i = 0)
    {
        return doc.GetElementsByTagName(tag)[i].InnerText;
    }

    /// <summary>
    /// Null arguments fall back to the EnviarLoteRps.xml request and to this test's service. The
    /// plugin fills resposta through the ref parameter.
    /// </summary>
    string EnviaLote(BeltaroEnviarLoteRpsEnvio envio = null, string endereco = null)
    {
        string resposta = "";
        plugin.BeltaroEnviarLoteRps(envio ?? PluginTests.Le<BeltaroEnviarLoteRpsEnvio>("EnviarLoteRps.xml"), endereco ?? url, PluginTests.Certificado(), ref resposta);
        return resposta;
    }

    /// <summary>
    /// ambiente replaces the file's value ("h" or "p" in these tests). No certificate is passed for
    /// the query.
    /// </summary>
    string ConsultaLote(string ambiente, string protocolo)
    {
        BeltaroConsultarLoteRpsEnvio envio = PluginTests.Le<BeltaroConsultarLoteRpsEnvio>("ConsultarLoteRps.xml");
        envio.Ambiente = ambiente;
        envio.ConsultarLoteRpsEnvio.Protocolo = protocolo;
        string resposta = "";
        plugin.BeltaroConsultarLoteRps(envio, url, null, ref resposta);
        return resposta;
    }

    // A service that answers the one request with a fixed text, for replies the stand-in doesn't
    // give; returns what the operation answered.
    static string ComResposta(string conteudo, Func<string, string> operacao)
    {
        HttpListener outro = new HttpListener();
        string endereco = "http://localhost:" + PortaLivre() + "/";
        outro.Prefixes.Add(endereco);
        outro.Start();
        // The work item accepts exactly one request and ignores its body. Any helper call that
        // sends more than one request would wait with no answer.
        ThreadPool.QueueUserWorkItem(_ =>
        {
            HttpListenerContext contexto = outro.GetContext();
            byte[] pagina = Encoding.UTF8.GetBytes(conteudo);
            contexto.Response.OutputStream.Write(pagina, 0, pagina.Length);
            contexto.Response.Close();
        });
        try
        {
            return operacao(endereco);
        }
        finally
        {
            outro.Close();
        }
    }

    // Posts the request straight to the stand-in and deserializes the reply as the host would.
    T RespostaDoServico<T>(string pedido)
    {
        // The soapenv prefix and namespace match what Atende looks up with soap + "Body".
        string envelope = "<soapenv:Envelope xmlns:soapenv=\"http://schemas.xmlsoap.org/soap/envelope/\"><soapenv:Body>" + pedido + "</soapenv:Body></soapenv:Envelope>";
        XmlDocument soap = Xml(new WebClient { Encoding = Encoding.UTF8 }.UploadString(url, envelope));
        // The "*" namespace finds the first element whose local name equals T's class name. T must
        // therefore be named after the reply element, e.g. ConsultarNfseRpsResposta, the name
        // Servico gives its answer to ConsultarNfsePorRpsRequest.
        return (T)new XmlSerializer(typeof(T)).Deserialize(new XmlNodeReader(soap.GetElementsByTagName(typeof(T).Name, "*")[0]));
    }

    [Fact]
    public void VersaoEURLs()
    {
        string versao = "";
        plugin.Versao(ref versao);
        Assert.Equal("4", versao);

        string producao = "", homologacao = "";
        plugin.RetornaURLs(ref producao, ref homologacao);
        Assert.StartsWith("http://sefin.", producao);
        Assert.Contains(".homologacao.", homologacao);
    }

    [Fact]
    public void EnviarLoteRpsAssinadoDevolveProtocolo()
    {
        XmlDocument resposta = Xml(EnviaLote());
        // A fresh service has no batches, so Protocolo is lotes.Count + 1 = 1. The absence of
        // MensagemRetorno shows that none of E001–E003 applied.
        Assert.Equal("1", Texto(resposta, "NumeroLote"));
        Assert.Equal("1", Texto(resposta, "Protocolo"));
        Assert.Equal(0, resposta.GetElementsByTagName("MensagemRetorno").Count);
    }

    [Fact]
    public void LoteComTomadorSemUfEEnviado()
    {
        BeltaroEnviarLoteRpsEnvio envio = PluginTests.Le<BeltaroEnviarLoteRpsEnvio>("EnviarLoteRps.xml");
        // Only the second RPS loses its taker's Uf. The batch must still reach the service and be
        // accepted.
        envio.EnviarLoteRpsEnvio.LoteRps.ListaRps[1].InfDeclaracaoPrestacaoServico.Tomador.Endereco.Uf = null;

        Assert.Equal("1", Texto(Xml(EnviaLote(envio)), "Protocolo"));
    }

    [Fact]
    public void OperacoesNaoImplementadas()
    {
        string sincrono = "", faixa = "";
        // Servico.Opera recognises neither request name and answers it with status 500 and an
        // error envelope. The roots and the "não implementada" text asserted below are expected
        // from the plugin's own reply.
        plugin.BeltaroEnviarLoteRpsSincrono(PluginTests.Le<BeltaroEnviarLoteRpsEnvio>("EnviarLoteRps.xml"), url, null, 3, 5, ref sincrono);
        plugin.BeltaroConsultarNfse(PluginTests.Le<BeltaroConsultarNfseEnvio>("ConsultarNfse.xml"), url, null, ref faixa);

        Assert.Equal("EnviarLoteRpsSincronoResposta", Xml(sincrono).DocumentElement.LocalName);
        Assert.Equal("ConsultarNfseFaixaResposta", Xml(faixa).DocumentElement.LocalName);
        Assert.Contains("não implementada", Texto(Xml(faixa), "Mensagem"));
    }

    [Fact]
    public void ConsultarLoteRpsDevolveNotaSemMarcaDeHomologacaoENumeroDoRps()
    {
        EnviaLote();

        // The service sends note 1 as "H1". Under ambiente "h" the expected "1" means the plugin
        // drops the mark. Situacao 4 is the service's code for a batch with notes and no messages.
        // Numero at index 1 is RPS 101 inside DeclaracaoPrestacaoServico, because InfNfse's own
        // Numero comes first in document order.
        XmlDocument homologacao = Xml(ConsultaLote("h", "1"));
        Assert.Equal("4", Texto(homologacao, "Situacao"));
        Assert.Equal("1", Texto(homologacao, "Numero"));
        Assert.Equal("101", Texto(homologacao, "Numero", 1));
        // In production the number is kept as it came.
        Assert.Equal("H1", Texto(Xml(ConsultaLote("p", "1")), "Numero"));
    }

    [Fact]
    public void ConsultarNfseRpsDevolveANota()
    {
        EnviaLote();
        string resposta = "";
        plugin.BeltaroConsultarNfseRps(PluginTests.Le<BeltaroConsultarNfseRpsEnvio>("ConsultarNfseRps.xml"), url, null, ref resposta);

        XmlDocument doc = Xml(resposta);
        Assert.Equal("1", Texto(doc, "Numero"));
        // The service takes the first 9 hex digits of a SHA-1 over the provider's CNPJ, the note
        // number, the issue date and the declaration.
        Assert.Equal(9, Texto(doc, "CodigoVerificacao").Length);
        Assert.Equal("101", Texto(doc, "Numero", 1));
    }

    [Fact]
    public void CancelarNfseConfirmaEDepoisRecusaONovoPedido()
    {
        EnviaLote();
        BeltaroCancelarNfseEnvio envio = PluginTests.Le<BeltaroCancelarNfseEnvio>("CancelarNfse.xml");
        string resposta = "";
        plugin.BeltaroCancelarNfse(envio, url, PluginTests.Certificado(), ref resposta);

        XmlDocument confirmacao = Xml(resposta);
        Assert.Equal(1, confirmacao.GetElementsByTagName("RetCancelamento").Count);
        Assert.Equal("1", Texto(confirmacao, "Numero"));
        // The service copies InfPedidoCancelamento into Confirmacao/Pedido, so the request's
        // CodigoCancelamento comes back unchanged.
        Assert.Equal("1", Texto(confirmacao, "CodigoCancelamento"));

        // The note is now marked Cancelada, so the same request hits the E010 branch and gets no
        // RetCancelamento. resposta is overwritten.
        plugin.BeltaroCancelarNfse(envio, url, PluginTests.Certificado(), ref resposta);
        XmlDocument recusa = Xml(resposta);
        Assert.Equal(0, recusa.GetElementsByTagName("RetCancelamento").Count);
        Assert.Contains("já cancelada", Texto(recusa, "Mensagem"));

        // A confirmation whose element names carry a prefix.
        string prefixada = ComResposta("<ns2:CancelarNfseResposta xmlns:ns2=\"http://www.abrasf.org.br/nfse.xsd\"><ns2:RetCancelamento><ns2:NfseCancelamento versao=\"2.03\"><ns2:Confirmacao><ns2:Pedido><ns2:InfPedidoCancelamento><ns2:IdentificacaoNfse><ns2:Numero>1</ns2:Numero><ns2:CpfCnpj><ns2:Cnpj>11222333000181</ns2:Cnpj></ns2:CpfCnpj><ns2:InscricaoMunicipal>123456</ns2:InscricaoMunicipal><ns2:CodigoMunicipio>1502400</ns2:CodigoMunicipio></ns2:IdentificacaoNfse><ns2:CodigoCancelamento>1</ns2:CodigoCancelamento></ns2:InfPedidoCancelamento></ns2:Pedido><ns2:DataHora>2026-12-14T10:00:00</ns2:DataHora></ns2:Confirmacao></ns2:NfseCancelamento></ns2:RetCancelamento></ns2:CancelarNfseResposta>", endereco =>
        {
            plugin.BeltaroCancelarNfse(envio, endereco, PluginTests.Certificado(), ref resposta);
            return resposta;
        });
        Assert.Equal("1502400", Texto(Xml(prefixada), "CodigoMunicipio"));
        Assert.Equal("2026-12-14T10:00:00", Texto(Xml(prefixada), "DataHora"));
    }

    [Fact]
    public void ConverteRespostaDoServicoParaOsTiposGenericos()
    {
        // RPS 101 as an export RPS: the service country comes from its ComplementoServicos entry.
        BeltaroEnviarLoteRpsEnvio envio = PluginTests.Le<BeltaroEnviarLoteRpsEnvio>("EnviarLoteRps.xml");
        envio.EnviarLoteRpsEnvio.LoteRps.ListaRps[0].InfDeclaracaoPrestacaoServico.Servico.ExigibilidadeISS = 4;
        // The expected result is that this value reappears in declaracao.Servico.CodigoPais.
        envio.ComplementoServicos = new[] { new tcComplementoServico { Servico = new tcDadosServico { CodigoPais = "2496" } } };
        EnviaLote(envio);
        // Chave joins the IdentificacaoRps children in order, giving "101|E|1" here. That key must
        // equal the stored RPS's key, so Numero, Serie and Tipo must appear in the same order as
        // in the sent RPS.
        nfse_castanhal203.ConsultarNfseRpsResposta resposta = RespostaDoServico<nfse_castanhal203.ConsultarNfseRpsResposta>("<ConsultarNfsePorRpsRequest xmlns=\"http://www.abrasf.org.br/nfse.xsd\"><IdentificacaoRps><Numero>101</Numero><Serie>E</Serie><Tipo>1</Tipo></IdentificacaoRps><Prestador><CpfCnpj><Cnpj>11222333000181</Cnpj></CpfCnpj><InscricaoMunicipal>123456</InscricaoMunicipal></Prestador></ConsultarNfsePorRpsRequest>");

        tcInfNfse nota = ((tcCompNfse)new plugin_castanhal203().ConverteConsultarNfseRpsResposta(resposta).Item).Nfse.InfNfse;
        // The converter receives the raw homologation number and keeps the H, whereas ConsultaLote
        // under ambiente "h" drops it.
        Assert.Equal("H1", nota.Numero);
        // OrgaoGerador and the provider's address come from prestadores.xml through CompNfse, not
        // from the sent RPS.
        Assert.Equal("PA", nota.OrgaoGerador.Uf);
        Assert.Equal("540", nota.EnderecoPrestadorServico.Numero);
        tcInfDeclaracaoPrestacaoServico declaracao = nota.DeclaracaoPrestacaoServico.InfDeclaracaoPrestacaoServico;
        Assert.Equal("101", declaracao.Rps.IdentificacaoRps.Numero);
        Assert.Equal(1000.00m, declaracao.Servico.Valores.ValorServicos);
        Assert.Equal(6.50m, declaracao.Servico.Valores.ValorPis);
        Assert.True(declaracao.Servico.Valores.ValorIssSpecified);
        // 50.00 is 1000.00 × 5.00 / 100.
        Assert.Equal(50.00m, declaracao.Servico.Valores.ValorIss);
        Assert.Equal(5.00m, declaracao.Servico.Valores.Aliquota);
        Assert.Equal("17.01", declaracao.Servico.ItemListaServico);
        Assert.Equal("Consultoria em gestão empresarial", declaracao.Servico.Discriminacao);
        Assert.Equal("2496", declaracao.Servico.CodigoPais);
        Assert.Equal(nfsetipos.ItemChoiceType.Cnpj, declaracao.Tomador.IdentificacaoTomador.CpfCnpj.ItemElementName);
    }

    [Fact]
    public void ConverteConfirmacaoERecusaDoCancelamento()
    {
        EnviaLote();
        string pedido = "<CancelarNfseRequest xmlns=\"http://www.abrasf.org.br/nfse.xsd\"><Pedido><InfPedidoCancelamento Id=\"C1\"><IdentificacaoNfse><Numero>1</Numero><CpfCnpj><Cnpj>11222333000181</Cnpj></CpfCnpj><InscricaoMunicipal>123456</InscricaoMunicipal><CodigoMunicipio>1502400</CodigoMunicipio></IdentificacaoNfse><CodigoCancelamento>1</CodigoCancelamento></InfPedidoCancelamento></Pedido></CancelarNfseRequest>";
        plugin_castanhal203 conversor = new plugin_castanhal203();

        nfse_castanhal203.CancelarNfseResposta confirmacao = RespostaDoServico<nfse_castanhal203.CancelarNfseResposta>(pedido);
        // A confirmation converts to an array of cancellations. A refusal converts to a
        // ListaMensagemRetorno (see the last assertion).
        tcCancelamentoNfse[] cancelamento = (tcCancelamentoNfse[])conversor.ConverteCancelarNfseResposta(confirmacao).Item;
        Assert.Single(cancelamento);
        Assert.Equal("1", cancelamento[0].Confirmacao.Pedido.InfPedidoCancelamento.IdentificacaoNfse.Numero);
        Assert.Equal(((nfse_castanhal203.tcRetCancelamento)confirmacao.Item).NfseCancelamento.Confirmacao.DataHora, cancelamento[0].Confirmacao.DataHora);
        // A DateTime left at its default would mean DataHora was not parsed.
        Assert.NotEqual(default(DateTime), cancelamento[0].Confirmacao.DataHora);

        // Repeating the request on the already cancelled note gets the service's E010 list.
        Assert.IsType<nfsetipos.ListaMensagemRetorno>(conversor.ConverteCancelarNfseResposta(RespostaDoServico<nfse_castanhal203.CancelarNfseResposta>(pedido)).Item);
    }

    [Fact]
    public void LoteDePrestadorDesconhecidoVoltaComoMensagem()
    {
        BeltaroEnviarLoteRpsEnvio envio = PluginTests.Le<BeltaroEnviarLoteRpsEnvio>("EnviarLoteRps.xml");
        // Servico.Prestador needs both CNPJ and InscricaoMunicipal to match a registered provider.
        // This makes the lookup null, and the refusal returns before any Lote or Protocolo is
        // created.
        envio.EnviarLoteRpsEnvio.LoteRps.InscricaoMunicipal = "999999";

        XmlDocument resposta = Xml(EnviaLote(envio));
        Assert.Equal("E001", Texto(resposta, "Codigo"));
        Assert.Equal(0, resposta.GetElementsByTagName("Protocolo").Count);
    }

    [Fact]
    public void ProtocoloDesconhecidoDaSituacao3()
    {
        EnviaLote();
        // Only protocol 1 exists, so protocol 7 falls into the service's E007 branch.
        XmlDocument resposta = Xml(ConsultaLote("h", "7"));
        Assert.Equal("3", Texto(resposta, "Situacao"));
        Assert.Equal("E007", Texto(resposta, "Codigo"));
    }

    [Fact]
    public void RespostaQueNaoEAbrasfDaE99EMensagemSemCorrecaoMantemOCodigo()
    {
        // An HTML page has no ABRASF reply element, and the expected result is the plugin's
        // generic E99 message.
        Assert.Equal("E99", Texto(Xml(ComResposta("<html><body>Serviço em manutenção</body></html>", endereco => EnviaLote(null, endereco))), "Codigo"));

        // Correcao is optional in a MensagemRetorno.
        XmlDocument semCorrecao = Xml(ComResposta("<EnviarLoteRpsResposta xmlns=\"http://www.abrasf.org.br/nfse.xsd\"><ListaMensagemRetorno><MensagemRetorno><Codigo>E160</Codigo><Mensagem>Lote fora do horário.</Mensagem></MensagemRetorno></ListaMensagemRetorno></EnviarLoteRpsResposta>", endereco => EnviaLote(null, endereco)));
        Assert.Equal("E160", Texto(semCorrecao, "Codigo"));
        // The plugin must not add an empty Correcao when the service omits it.
        Assert.Equal(0, semCorrecao.GetElementsByTagName("Correcao").Count);
    }
}
