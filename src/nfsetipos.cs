/*
 * Defines the integrator's own request and reply shapes. Main's Le<T> reads a request file
 * straight into one of the Beltaro*Envio roots, which wrap the ABRASF request together with
 * integrator extras such as per-RPS service complements or Ambiente, and that object is handed to
 * the plugin through IPluginSolucao. Unlike the municipal types, the wrapped request types have no
 * date-only or enum mappings: dates read as full dateTime, and ItemListaServico and Uf read as
 * plain strings. The reply classes carry no XML attributes and use object slots whose possible
 * runtime types are noted beside them.
 */
using System;
using System.Xml.Serialization;

// The integrator's generic ABRASF types: the requests it reads from the ERP's files and the
// replies that the plugins fill.
namespace nfsetipos
{
    /* ============================================================================== */
    /* PEDIDOS DO INTEGRADOR                                                          */
    /* ============================================================================== */

    [XmlRoot(Namespace = "http://www.abrasf.org.br/nfse.xsd")]
    public class BeltaroEnviarLoteRpsEnvio
    {
        /// <summary>
        /// With no XmlElement name given, the element is named after the field, so a file reads
        /// &lt;BeltaroEnviarLoteRpsEnvio&gt;&lt;EnviarLoteRpsEnvio&gt;&lt;LoteRps&gt;..&lt;/LoteRps&gt;&lt;/EnviarLoteRpsEnvio&gt;&lt;ComplementoServicos&gt;&lt;ComplementoServico&gt;&lt;Servico&gt;..&lt;/Servico&gt;&lt;/ComplementoServico&gt;&lt;/ComplementoServicos&gt;&lt;/BeltaroEnviarLoteRpsEnvio&gt;.
        /// </summary>
        public EnviarLoteRpsEnvio EnviarLoteRpsEnvio;
        // One complement per RPS, in the order of ListaRps.
        [XmlArrayItem("ComplementoServico")]
        public tcComplementoServico[] ComplementoServicos;
    }

    public class tcComplementoServico
    {
        /// <summary>
        /// Reuses tcDadosServico; nothing in these types checks that the number of complements
        /// matches ListaRps.
        /// </summary>
        public tcDadosServico Servico;
    }

    [XmlRoot(Namespace = "http://www.abrasf.org.br/nfse.xsd")]
    public class BeltaroConsultarLoteRpsEnvio
    {
        /// <summary>
        /// The query itself; Ambiente sits beside it as a sibling element.
        /// </summary>
        public ConsultarLoteRpsEnvio ConsultarLoteRpsEnvio;
        // "p" production, any other value homologation.
        public string Ambiente;
    }

    [XmlRoot(Namespace = "http://www.abrasf.org.br/nfse.xsd")]
    public class BeltaroConsultarNfseRpsEnvio
    {
        public ConsultarNfseRpsEnvio ConsultarNfseRpsEnvio;
        /// <summary>
        /// A plain string; nothing in this type checks its value.
        /// </summary>
        public string Ambiente;
    }

    [XmlRoot(Namespace = "http://www.abrasf.org.br/nfse.xsd")]
    public class BeltaroConsultarNfseEnvio
    {
        /// <summary>
        /// The range query has no Ambiente field.
        /// </summary>
        public ConsultarNfseFaixaEnvio ConsultarNfseFaixaEnvio;
    }

    [XmlRoot(Namespace = "http://www.abrasf.org.br/nfse.xsd")]
    public class BeltaroCancelarNfseEnvio
    {
        public CancelarNfseEnvio CancelarNfseEnvio;
    }

    public class EnviarLoteRpsEnvio
    {
        /// <summary>
        /// Has no XmlRoot because it is only ever read as a member of BeltaroEnviarLoteRpsEnvio.
        /// </summary>
        public tcLoteRps LoteRps;
    }

    public class tcLoteRps
    {
        public string NumeroLote;
        public tcCpfCnpj CpfCnpj;
        public string InscricaoMunicipal;
        /// <summary>
        /// An absent element leaves 0.
        /// </summary>
        public int QuantidadeRps;
        /// <summary>
        /// Read from &lt;ListaRps&gt;&lt;Rps&gt;..&lt;/Rps&gt;&lt;/ListaRps&gt;; without ListaRps
        /// the array stays null.
        /// </summary>
        [XmlArrayItem("Rps")]
        public tcDeclaracaoPrestacaoServico[] ListaRps;
        /// <summary>
        /// Only Id is mapped here; the castanhal tcLoteRps also has a versao attribute.
        /// </summary>
        [XmlAttribute]
        public string Id;
    }

    public class tcCpfCnpj
    {
        /// <summary>
        /// The same choice mechanism as the municipal type; when neither &lt;Cpf&gt; nor
        /// &lt;Cnpj&gt; is present, Item stays null.
        /// </summary>
        [XmlElement("Cnpj", typeof(string))]
        [XmlElement("Cpf", typeof(string))]
        [XmlChoiceIdentifier("ItemElementName")]
        public string Item;
        /// <summary>
        /// Set on reading from the element found: &lt;Cpf&gt; gives Cpf, and if none is found it
        /// keeps its default, Cnpj.
        /// </summary>
        [XmlIgnore]
        public ItemChoiceType ItemElementName;
    }

    [XmlType(IncludeInSchema = false)]
    public enum ItemChoiceType
    {
        Cnpj,
        Cpf,
    }

    public class tcDeclaracaoPrestacaoServico
    {
        public tcInfDeclaracaoPrestacaoServico InfDeclaracaoPrestacaoServico;
    }

    public class tcInfDeclaracaoPrestacaoServico
    {
        public tcInfRps Rps;
        /// <summary>
        /// No DataType, so Competencia is read as a full dateTime; the castanhal type writes it
        /// date-only.
        /// </summary>
        public DateTime Competencia;
        public tcDadosServico Servico;
        public tcIdentificacaoPrestador Prestador;
        public tcDadosTomador Tomador;
        public tcDadosIntermediario Intermediario;
        /// <summary>
        /// Exists only here; the castanhal declaration has no construction-site field to copy it
        /// into.
        /// </summary>
        public tcDadosConstrucaoCivil ConstrucaoCivil;
        public sbyte RegimeEspecialTributacao;
        /// <summary>
        /// Set to true on reading only when the element is in the file.
        /// </summary>
        [XmlIgnore]
        public bool RegimeEspecialTributacaoSpecified;
        /// <summary>
        /// No flag: an absent element reads as 0, the same as an explicit 0.
        /// </summary>
        public sbyte OptanteSimplesNacional;
        public sbyte IncentivoFiscal;
    }

    public class tcInfRps
    {
        public tcIdentificacaoRps IdentificacaoRps;
        /// <summary>
        /// Full dateTime here; date-only in the castanhal tcInfRps.
        /// </summary>
        public DateTime DataEmissao;
        public sbyte Status;
        public tcIdentificacaoRps RpsSubstituido;
        [XmlAttribute]
        public string Id;
    }

    public class tcIdentificacaoRps
    {
        public string Numero;
        public string Serie;
        public sbyte Tipo;
    }

    public class tcDadosServico
    {
        public tcValoresDeclaracaoServico Valores;
        public sbyte IssRetido;
        public sbyte ResponsavelRetencao;
        [XmlIgnore]
        public bool ResponsavelRetencaoSpecified;
        /// <summary>
        /// A string here, read as is, for example "01.07"; the castanhal field accepts only the
        /// codes that have a tsItemListaServico member.
        /// </summary>
        public string ItemListaServico;
        public int CodigoCnae;
        /// <summary>
        /// Set only when &lt;CodigoCnae&gt; appears, which is how an explicit 0 is told apart from
        /// a missing code.
        /// </summary>
        [XmlIgnore]
        public bool CodigoCnaeSpecified;
        public string CodigoTributacaoMunicipio;
        public string Discriminacao;
        /// <summary>
        /// No flag: absent reads as 0.
        /// </summary>
        public int CodigoMunicipio;
        public string CodigoPais;
        public sbyte ExigibilidadeISS;
        public int MunicipioIncidencia;
        [XmlIgnore]
        public bool MunicipioIncidenciaSpecified;
        public string NumeroProcesso;
    }

    public class tcValoresDeclaracaoServico
    {
        public decimal ValorServicos;
        /// <summary>
        /// When reading, each flag becomes true only if its element appears; otherwise the amount
        /// stays 0 and the flag false, so only the flag tells a real zero from a missing value.
        /// </summary>
        public decimal ValorDeducoes;
        [XmlIgnore]
        public bool ValorDeducoesSpecified;
        public decimal ValorPis;
        [XmlIgnore]
        public bool ValorPisSpecified;
        public decimal ValorCofins;
        [XmlIgnore]
        public bool ValorCofinsSpecified;
        public decimal ValorInss;
        [XmlIgnore]
        public bool ValorInssSpecified;
        public decimal ValorIr;
        [XmlIgnore]
        public bool ValorIrSpecified;
        public decimal ValorCsll;
        [XmlIgnore]
        public bool ValorCsllSpecified;
        public decimal OutrasRetencoes;
        [XmlIgnore]
        public bool OutrasRetencoesSpecified;
        public decimal ValorIss;
        [XmlIgnore]
        public bool ValorIssSpecified;
        public decimal Aliquota;
        [XmlIgnore]
        public bool AliquotaSpecified;
        public decimal DescontoIncondicionado;
        [XmlIgnore]
        public bool DescontoIncondicionadoSpecified;
        public decimal DescontoCondicionado;
        [XmlIgnore]
        public bool DescontoCondicionadoSpecified;
    }

    public class tcIdentificacaoPrestador
    {
        public tcCpfCnpj CpfCnpj;
        public string InscricaoMunicipal;
    }

    public class tcDadosTomador
    {
        public tcIdentificacaoTomador IdentificacaoTomador;
        public string RazaoSocial;
        public tcEndereco Endereco;
        public tcContato Contato;
    }

    public class tcIdentificacaoTomador
    {
        public tcCpfCnpj CpfCnpj;
        public string InscricaoMunicipal;
    }

    public class tcEndereco
    {
        public string Endereco;
        public string Numero;
        public string Complemento;
        public string Bairro;
        public int CodigoMunicipio;
        [XmlIgnore]
        public bool CodigoMunicipioSpecified;
        /// <summary>
        /// A string here, so any text is accepted, for example "pa"; the castanhal tsUf takes only
        /// exact member names.
        /// </summary>
        public string Uf;
        /// <summary>
        /// An int with a flag here, but a string in the castanhal tcEndereco.
        /// </summary>
        public int CodigoPais;
        [XmlIgnore]
        public bool CodigoPaisSpecified;
        public string Cep;
    }

    public class tcContato
    {
        public string Telefone;
        public string Email;
    }

    // The 2.03 plugins send no intermediary and no construction data: they only clear them.
    public class tcDadosIntermediario
    {
    }

    public class tcDadosConstrucaoCivil
    {
    }

    /// <summary>
    /// Has no XmlRoot because it is only read inside BeltaroConsultarLoteRpsEnvio.
    /// </summary>
    public class ConsultarLoteRpsEnvio
    {
        public tcIdentificacaoPrestador Prestador;
        public string Protocolo;
    }

    public class ConsultarNfseRpsEnvio
    {
        public tcIdentificacaoRps IdentificacaoRps;
        public tcIdentificacaoPrestador Prestador;
    }

    public class ConsultarNfseFaixaEnvio
    {
        public tcIdentificacaoPrestador Prestador;
        public ConsultarNfseFaixaEnvioFaixa Faixa;
        public string Pagina;
    }

    public class ConsultarNfseFaixaEnvioFaixa
    {
        public string NumeroNfseInicial;
        public string NumeroNfseFinal;
    }

    public class CancelarNfseEnvio
    {
        public tcPedidoCancelamento Pedido;
    }

    public class tcPedidoCancelamento
    {
        public tcInfPedidoCancelamento InfPedidoCancelamento;
    }

    public class tcInfPedidoCancelamento
    {
        public tcIdentificacaoNfse IdentificacaoNfse;
        public sbyte CodigoCancelamento;
        /// <summary>
        /// Set only when &lt;CodigoCancelamento&gt; is in the file.
        /// </summary>
        [XmlIgnore]
        public bool CodigoCancelamentoSpecified;
        /// <summary>
        /// An attribute of InfPedidoCancelamento, read as text.
        /// </summary>
        [XmlAttribute]
        public string Id;
    }

    public class tcIdentificacaoNfse
    {
        public string Numero;
        public tcCpfCnpj CpfCnpj;
        public string InscricaoMunicipal;
        public int CodigoMunicipio;
    }

    /* ============================================================================== */
    /* RESPOSTAS                                                                      */
    /* ============================================================================== */

    public class EnviarLoteRpsResposta
    {
        /// <summary>
        /// There are no choice attributes here; entry i's name is ItemsElementName[i], and whoever
        /// fills the two arrays keeps them the same length.
        /// </summary>
        public object[] Items;
        public ItemsChoiceType3[] ItemsElementName;
    }

    public enum ItemsChoiceType3
    {
        DataRecebimento,
        ListaMensagemRetorno,
        NumeroLote,
        Protocolo,
    }

    public class ListaMensagemRetorno
    {
        /// <summary>
        /// Null when the reply carried no messages.
        /// </summary>
        public tcMensagemRetorno[] MensagemRetorno;
    }

    public class tcMensagemRetorno
    {
        public string Codigo;
        public string Mensagem;
        public string Correcao;
    }

    public class ListaMensagemRetornoLote
    {
        public tcMensagemRetornoLote[] MensagemRetorno;
    }

    public class tcMensagemRetornoLote
    {
        public tcIdentificacaoRps IdentificacaoRps;
        public string Codigo;
        public string Mensagem;
    }

    public class ConsultarLoteRpsResposta
    {
        /// <summary>
        /// Has no flag, so a reply without Situacao leaves 0.
        /// </summary>
        public sbyte Situacao;
        // ConsultarLoteRpsRespostaListaNfse, ListaMensagemRetorno or ListaMensagemRetornoLote.
        public object Item;
    }

    public class ConsultarLoteRpsRespostaListaNfse
    {
        public tcCompNfse[] CompNfse;
    }

    public class ConsultarNfseRpsResposta
    {
        // tcCompNfse or ListaMensagemRetorno.
        public object Item;
    }

    public class ConsultarNfseFaixaResposta
    {
        // ConsultarNfseFaixaRespostaListaNfse or ListaMensagemRetorno.
        public object Item;
    }

    public class ConsultarNfseFaixaRespostaListaNfse
    {
        public tcCompNfse[] CompNfse;
    }

    public class CancelarNfseResposta
    {
        // tcCancelamentoNfse[] or ListaMensagemRetorno.
        public object Item;
    }

    public class tcCompNfse
    {
        public tcNfse Nfse;
    }

    public class tcNfse
    {
        public tcInfNfse InfNfse;
        public string versao;
    }

    public class tcInfNfse
    {
        /// <summary>
        /// A plain field here, while the castanhal tcInfNfse has Id as an attribute.
        /// </summary>
        public string Id;
        public string Numero;
        public string CodigoVerificacao;
        public DateTime DataEmissao;
        /// <summary>
        /// NfseSubstituida and OutrasInformacoes have no counterpart in the castanhal tcInfNfse, so
        /// nothing read there fills them.
        /// </summary>
        public string NfseSubstituida;
        public string OutrasInformacoes;
        public tcValoresNfse ValoresNfse;
        public decimal ValorCredito;
        public bool ValorCreditoSpecified;
        /// <summary>
        /// Holds the address directly, while the castanhal reply nests it inside PrestadorServico.
        /// </summary>
        public tcEndereco EnderecoPrestadorServico;
        public tcIdentificacaoOrgaoGerador OrgaoGerador;
        public tcDeclaracaoPrestacaoServico DeclaracaoPrestacaoServico;
    }

    public class tcValoresNfse
    {
        public decimal BaseCalculo;
        public bool BaseCalculoSpecified;
        public decimal Aliquota;
        public bool AliquotaSpecified;
        public decimal ValorIss;
        public bool ValorIssSpecified;
        public decimal ValorLiquidoNfse;
    }

    public class tcIdentificacaoOrgaoGerador
    {
        public int CodigoMunicipio;
        /// <summary>
        /// A string here, and the enum tsUf in the castanhal tcIdentificacaoOrgaoGerador.
        /// </summary>
        public string Uf;
    }

    public class tcCancelamentoNfse
    {
        public tcConfirmacaoCancelamento Confirmacao;
        public string versao;
    }

    public class tcConfirmacaoCancelamento
    {
        public tcPedidoCancelamento Pedido;
        /// <summary>
        /// Full date and time of the cancellation confirmation.
        /// </summary>
        public DateTime DataHora;
    }
}
