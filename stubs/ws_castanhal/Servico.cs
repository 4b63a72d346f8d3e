// Stand-in for Castanhal's ABRASF 2.03 NFS-e web service, which can't be reached from here. It
// answers on localhost the four SOAP operations the plugin sends (RecepcionarLoteRps,
// ConsultarLoteRps, ConsultarNfsePorRps and CancelarNfse), keeping batches and notes in memory.
// Usage: ws_castanhal.exe [port] [p]   port 8080 by default; "p" production, else homologation.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Linq;

namespace ws_castanhal
{
    public class Servico
    {
        static readonly XNamespace ns = "http://www.abrasf.org.br/nfse.xsd";
        static readonly XNamespace soap = "http://schemas.xmlsoap.org/soap/envelope/";

        class Nota
        {
            public XElement Prestador;
            public int Numero;
            public string CodigoVerificacao;
            public DateTime DataEmissao;
            public XElement Declaracao;
            public bool Cancelada;
        }

        class Lote
        {
            public XElement Prestador;
            public string NumeroLote;
            public int Protocolo;
            public List<XElement> Mensagens = new List<XElement>();
            public List<Nota> Notas = new List<Nota>();
        }

        readonly HttpListener ouvinte = new HttpListener();
        // Homologation marks the note numbers with a leading "H".
        readonly bool producao;
        readonly List<XElement> prestadores;
        readonly List<Lote> lotes = new List<Lote>();
        readonly List<Nota> notas = new List<Nota>();

        public Servico(int porta, bool producao)
        {
            this.producao = producao;
            ouvinte.Prefixes.Add("http://localhost:" + porta + "/");
            prestadores = XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "prestadores.xml")).Root.Elements("prestador").ToList();
        }

        public static void Main(string[] args)
        {
            int porta = args.Length > 0 ? int.Parse(args[0]) : 8080;
            bool producao = args.Length > 1 && args[1] == "p";
            new Servico(porta, producao).Inicia();
            Console.WriteLine("ws_castanhal em http://localhost:" + porta + "/ (" + (producao ? "produção" : "homologação") + ")");
            Thread.Sleep(Timeout.Infinite);
        }

        public void Inicia()
        {
            ouvinte.Start();
            new Thread(Atende) { IsBackground = true }.Start();
        }

        public void Para()
        {
            ouvinte.Close();
        }

        void Atende()
        {
            while (true)
            {
                HttpListenerContext contexto;
                try
                {
                    contexto = ouvinte.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                int status = 200;
                XElement corpo;
                try
                {
                    // The body is read in the charset its Content-Type names.
                    corpo = Opera(XDocument.Load(new StreamReader(contexto.Request.InputStream, Charset(contexto.Request.ContentType))).Root.Element(soap + "Body").Elements().First());
                }
                catch (Exception ex)
                {
                    status = 500;
                    corpo = new XElement(soap + "Fault", new XElement("faultcode", "soapenv:Client"), new XElement("faultstring", ex.Message));
                }
                XElement envelope = new XElement(soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soapenv", soap), new XElement(soap + "Body", corpo));
                byte[] bytes = Encoding.UTF8.GetBytes(envelope.ToString(SaveOptions.DisableFormatting));
                contexto.Response.StatusCode = status;
                contexto.Response.ContentType = "text/xml; charset=utf-8";
                contexto.Response.ContentLength64 = bytes.Length;
                contexto.Response.OutputStream.Write(bytes, 0, bytes.Length);
                contexto.Response.Close();
            }
        }

        XElement Opera(XElement pedido)
        {
            switch (pedido.Name.LocalName)
            {
                case "RecepcionarLoteRpsRequest":
                    return RecepcionarLoteRps(pedido.Element(ns + "LoteRps"));
                case "ConsultarLoteRpsRequest":
                    return ConsultarLoteRps(pedido);
                case "ConsultarNfsePorRpsRequest":
                    return ConsultarNfsePorRps(pedido);
                case "CancelarNfseRequest":
                    return CancelarNfse(pedido.Element(ns + "Pedido").Element(ns + "InfPedidoCancelamento"));
            }
            throw new InvalidOperationException("Operação desconhecida: " + pedido.Name.LocalName);
        }

        /* ============================================================================== */
        /* OPERACOES                                                                      */
        /* ============================================================================== */

        XElement RecepcionarLoteRps(XElement lote)
        {
            XElement prestador = Prestador(lote);
            string numeroLote = (string)lote.Element(ns + "NumeroLote");
            List<XElement> declaracoes = lote.Element(ns + "ListaRps").Elements().Select(r => r.Element(ns + "InfDeclaracaoPrestacaoServico")).ToList();

            List<XElement> recusa = new List<XElement>();
            if (prestador == null) recusa.Add(PrestadorDesconhecido());
            if ((int)lote.Element(ns + "QuantidadeRps") != declaracoes.Count)
            {
                recusa.Add(Mensagem("E002", "QuantidadeRps difere do número de RPS do lote.", "Informe em QuantidadeRps quantos RPS há em ListaRps."));
            }
            if (prestador != null && lotes.Any(l => l.Prestador == prestador && l.NumeroLote == numeroLote))
            {
                recusa.Add(Mensagem("E003", "Lote " + numeroLote + " já enviado pelo prestador.", "Envie o lote com outro NumeroLote."));
            }
            if (recusa.Count > 0) return Resposta("EnviarLoteRpsResposta", Lista(recusa));

            Lote novo = new Lote { Prestador = prestador, NumeroLote = numeroLote, Protocolo = lotes.Count + 1 };
            lotes.Add(novo);
            Processa(novo, declaracoes);
            return Resposta("EnviarLoteRpsResposta", new XElement(ns + "NumeroLote", numeroLote), new XElement(ns + "DataRecebimento", DataHora()), new XElement(ns + "Protocolo", novo.Protocolo));
        }

        // One faulty RPS stops the whole batch; without faults, each RPS becomes a note.
        void Processa(Lote lote, List<XElement> declaracoes)
        {
            foreach (XElement inf in declaracoes)
            {
                XElement identificacao = inf.Element(ns + "Rps").Element(ns + "IdentificacaoRps");
                XElement servico = inf.Element(ns + "Servico");
                string rps = "RPS " + (string)identificacao.Element(ns + "Numero") + ": ";
                if (NotaDoRps(lote.Prestador, identificacao) != null)
                {
                    lote.Mensagens.Add(Mensagem("E004", rps + "já convertido em NFS-e.", "Envie o RPS com outro número."));
                }
                else if ((decimal)servico.Element(ns + "Valores").Element(ns + "ValorServicos") <= 0)
                {
                    lote.Mensagens.Add(Mensagem("E005", rps + "ValorServicos deve ser maior que zero.", "Informe o valor dos serviços."));
                }
                else if (string.IsNullOrWhiteSpace((string)servico.Element(ns + "Discriminacao")))
                {
                    lote.Mensagens.Add(Mensagem("E006", rps + "Discriminacao não informada.", "Descreva os serviços prestados."));
                }
            }
            if (lote.Mensagens.Count > 0) return;

            foreach (XElement inf in declaracoes)
            {
                Nota nota = new Nota { Prestador = lote.Prestador, Numero = notas.Count(n => n.Prestador == lote.Prestador) + 1, DataEmissao = DateTime.Today, Declaracao = inf };
                byte[] resumo = SHA1.Create().ComputeHash(Encoding.UTF8.GetBytes((string)nota.Prestador.Element("Cnpj") + nota.Numero + nota.DataEmissao.ToString("yyyyMMdd") + inf));
                nota.CodigoVerificacao = BitConverter.ToString(resumo).Replace("-", "").Substring(0, 9);
                notas.Add(nota);
                lote.Notas.Add(nota);
            }
        }

        XElement ConsultarLoteRps(XElement pedido)
        {
            XElement prestador = Prestador(pedido.Element(ns + "Prestador"));
            string protocolo = (string)pedido.Element(ns + "Protocolo");
            Lote lote = lotes.FirstOrDefault(l => l.Prestador == prestador && l.Protocolo.ToString() == protocolo);
            if (prestador == null) return Resposta("ConsultarLoteRpsResposta", Situacao(1), Lista(PrestadorDesconhecido()));
            if (lote == null)
            {
                return Resposta("ConsultarLoteRpsResposta", Situacao(1), Lista(Mensagem("E007", "Protocolo " + protocolo + " não encontrado para o prestador.", "Informe o protocolo recebido no envio do lote.")));
            }
            if (lote.Mensagens.Count > 0) return Resposta("ConsultarLoteRpsResposta", Situacao(3), Lista(lote.Mensagens));
            return Resposta("ConsultarLoteRpsResposta", Situacao(4), new XElement(ns + "ListaNfse", lote.Notas.Select(CompNfse)));
        }

        XElement ConsultarNfsePorRps(XElement pedido)
        {
            XElement prestador = Prestador(pedido.Element(ns + "Prestador"));
            if (prestador == null) return Resposta("ConsultarNfseRpsResposta", Lista(PrestadorDesconhecido()));
            Nota nota = NotaDoRps(prestador, pedido.Element(ns + "IdentificacaoRps"));
            if (nota == null)
            {
                return Resposta("ConsultarNfseRpsResposta", Lista(Mensagem("E008", "Não há NFS-e para o RPS informado.", "Confira série, tipo e número do RPS, ou consulte o lote.")));
            }
            return Resposta("ConsultarNfseRpsResposta", CompNfse(nota));
        }

        XElement CancelarNfse(XElement inf)
        {
            XElement identificacao = inf.Element(ns + "IdentificacaoNfse");
            XElement prestador = Prestador(identificacao);
            if (prestador == null) return Resposta("CancelarNfseResposta", Lista(PrestadorDesconhecido()));
            string numero = (string)identificacao.Element(ns + "Numero");
            Nota nota = notas.FirstOrDefault(n => n.Prestador == prestador && n.Numero.ToString() == numero);
            if (nota == null) return Resposta("CancelarNfseResposta", Lista(Mensagem("E009", "NFS-e " + numero + " não encontrada para o prestador.", "Informe o número de uma NFS-e emitida pelo prestador.")));
            if (nota.Cancelada) return Resposta("CancelarNfseResposta", Lista(Mensagem("E010", "NFS-e " + numero + " já cancelada.", "Nenhuma: a nota já está cancelada.")));
            nota.Cancelada = true;
            XElement confirmacao = new XElement(ns + "Confirmacao", new XElement(ns + "Pedido", new XElement(inf)), new XElement(ns + "DataHora", DataHora()));
            return Resposta("CancelarNfseResposta", new XElement(ns + "RetCancelamento", new XElement(ns + "NfseCancelamento", new XAttribute("versao", "2.03"), confirmacao)));
        }

        /* ============================================================================== */
        /* FUNCOES PRIVADAS                                                               */
        /* ============================================================================== */

        // The registered provider with the CpfCnpj and InscricaoMunicipal children of pai, or null.
        XElement Prestador(XElement pai)
        {
            string documento = (string)pai.Element(ns + "CpfCnpj").Elements().First();
            string inscricao = (string)pai.Element(ns + "InscricaoMunicipal");
            return prestadores.FirstOrDefault(p => (string)p.Element("Cnpj") == documento && (string)p.Element("InscricaoMunicipal") == inscricao);
        }

        // The provider's note with the same RPS Numero, Serie and Tipo.
        Nota NotaDoRps(XElement prestador, XElement identificacaoRps)
        {
            return notas.FirstOrDefault(n => n.Prestador == prestador && Chave(n.Declaracao.Element(ns + "Rps").Element(ns + "IdentificacaoRps")) == Chave(identificacaoRps));
        }

        static string Chave(XElement identificacaoRps)
        {
            return string.Join("|", identificacaoRps.Elements().Select(e => e.Value.Trim()));
        }

        XElement CompNfse(Nota nota)
        {
            XElement servico = nota.Declaracao.Element(ns + "Servico");
            XElement valores = servico.Element(ns + "Valores");
            Func<string, decimal> valor = nome => (decimal?)valores.Element(ns + nome) ?? 0;
            decimal? aliquota = (decimal?)valores.Element(ns + "Aliquota");
            decimal baseCalculo = valor("ValorServicos") - valor("ValorDeducoes") - valor("DescontoIncondicionado");
            decimal iss = Math.Round(baseCalculo * (aliquota ?? 0) / 100, 2);
            decimal retencoes = valor("ValorPis") + valor("ValorCofins") + valor("ValorInss") + valor("ValorIr") + valor("ValorCsll") + valor("OutrasRetencoes") + ((string)servico.Element(ns + "IssRetido") == "1" ? iss : 0);
            XElement prestador = nota.Prestador;

            return new XElement(ns + "CompNfse", new XElement(ns + "Nfse", new XAttribute("versao", "2.03"),
                new XElement(ns + "InfNfse", new XAttribute("Id", "nfse" + nota.Numero),
                    new XElement(ns + "Numero", (producao ? "" : "H") + nota.Numero),
                    new XElement(ns + "CodigoVerificacao", nota.CodigoVerificacao),
                    new XElement(ns + "DataEmissao", nota.DataEmissao.ToString("yyyy-MM-dd")),
                    new XElement(ns + "ValoresNfse",
                        new XElement(ns + "BaseCalculo", baseCalculo),
                        aliquota == null ? null : new XElement(ns + "Aliquota", aliquota),
                        aliquota == null ? null : new XElement(ns + "ValorIss", iss),
                        new XElement(ns + "ValorLiquidoNfse", valor("ValorServicos") - retencoes - valor("DescontoIncondicionado") - valor("DescontoCondicionado"))),
                    new XElement(ns + "PrestadorServico",
                        new XElement(ns + "IdentificacaoPrestador",
                            new XElement(ns + "CpfCnpj", new XElement(ns + "Cnpj", (string)prestador.Element("Cnpj"))),
                            new XElement(ns + "InscricaoMunicipal", (string)prestador.Element("InscricaoMunicipal"))),
                        new XElement(ns + "RazaoSocial", (string)prestador.Element("RazaoSocial")),
                        new XElement(ns + "Endereco", prestador.Element("RazaoSocial").ElementsAfterSelf().Select(e => new XElement(ns + e.Name.LocalName, e.Value)))),
                    new XElement(ns + "OrgaoGerador", new XElement(ns + "CodigoMunicipio", (string)prestador.Element("CodigoMunicipio")), new XElement(ns + "Uf", (string)prestador.Element("Uf"))),
                    new XElement(ns + "DeclaracaoPrestacaoServico", new XElement(nota.Declaracao)))));
        }

        static XElement Resposta(string nome, params object[] conteudo)
        {
            return new XElement(ns + nome, conteudo);
        }

        static XElement Situacao(int situacao)
        {
            return new XElement(ns + "Situacao", situacao);
        }

        static XElement Lista(params object[] mensagens)
        {
            return new XElement(ns + "ListaMensagemRetorno", mensagens);
        }

        static XElement Mensagem(string codigo, string mensagem, string correcao)
        {
            return new XElement(ns + "MensagemRetorno", new XElement(ns + "Codigo", codigo), new XElement(ns + "Mensagem", mensagem), new XElement(ns + "Correcao", correcao));
        }

        static XElement PrestadorDesconhecido()
        {
            return Mensagem("E001", "Prestador não cadastrado para o CNPJ e a Inscrição Municipal informados.", "Informe o CNPJ e a Inscrição Municipal de um prestador cadastrado.");
        }

        // The charset that a Content-Type names; UTF-8 when it names none.
        static Encoding Charset(string contentType)
        {
            string charset = contentType == null ? null : new System.Net.Mime.ContentType(contentType).CharSet;
            return charset == null ? Encoding.UTF8 : Encoding.GetEncoding(charset);
        }

        static string DataHora()
        {
            return XmlConvert.ToString(DateTime.Now, "yyyy-MM-ddTHH:mm:ss");
        }
    }
}
