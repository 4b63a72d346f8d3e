/*
 * Holds the XmlSerializer shapes for the Castanhal ABRASF 2.03 messages: request roots build the
 * outgoing XML and reply roots read what the service answers. Optional value-type fields come with
 * a paired XmlIgnore *Specified flag, which XmlSerializer checks before writing the element and
 * sets to true when it reads one. Where one slot can carry several element names, either an
 * XmlChoiceIdentifier enum or the object's runtime type picks the name. These types differ from
 * the generic nfsetipos ones in date-only fields, enums for state and service item, and extra
 * Id/versao attributes, so values must be copied across between the two sets rather than shared.
 */
using System;
using System.Xml.Serialization;

// The ABRASF 2.03 types the Castanhal plugin uses, shaped as xsd.exe shapes them: requests
// serialize in schema order, and the service's replies deserialize with XmlSerializer.
namespace nfse_castanhal203
{
    /* ============================================================================== */
    /* PEDIDOS                                                                        */
    /* ============================================================================== */

    [XmlRoot(Namespace = "http://www.abrasf.org.br/nfse.xsd")]
    public class EnviarLoteRpsEnvio
    {
        /// <summary>
        /// LoteRps is the only child, so a request comes out as &lt;EnviarLoteRpsEnvio&gt; in the
        /// ABRASF namespace holding a single &lt;LoteRps Id=".." versao=".."&gt; with the lot
        /// inside; a null LoteRps leaves an empty root.
        /// </summary>
        public tcLoteRps LoteRps;
    }

    public class tcLoteRps
    {
        /// <summary>
        /// Kept as a string, so the text goes out unchanged: "007" stays "007" rather than becoming
        /// 7.
        /// </summary>
        public string NumeroLote;
        public tcCpfCnpj CpfCnpj;
        public string InscricaoMunicipal;
        /// <summary>
        /// Written as given; nothing here ties it to ListaRps.Length, so a lot holding three RPS
        /// with QuantidadeRps 2 is serialized exactly that way.
        /// </summary>
        public int QuantidadeRps;
        /// <summary>
        /// XmlArrayItem names each entry, so two entries give
        /// &lt;ListaRps&gt;&lt;Rps&gt;..&lt;/Rps&gt;&lt;Rps&gt;..&lt;/Rps&gt;&lt;/ListaRps&gt;; a
        /// null array omits ListaRps and an empty array writes &lt;ListaRps /&gt;.
        /// </summary>
        [XmlArrayItem("Rps")]
        public tcDeclaracaoPrestacaoServico[] ListaRps;
        /// <summary>
        /// Id and versao become attributes of LoteRps and are left out when null.
        /// AssinadorXml.AssinaXML looks up an Id attribute when called without an attribute name,
        /// so a lot signed that way needs Id set.
        /// </summary>
        [XmlAttribute]
        public string Id;
        [XmlAttribute]
        public string versao;
    }

    public class tcCpfCnpj
    {
        /// <summary>
        /// The element name comes from ItemElementName, not from the string: Item "x" with
        /// ItemElementName Cpf writes &lt;Cpf&gt;x&lt;/Cpf&gt;. Exactly one of the two elements is
        /// written.
        /// </summary>
        [XmlElement("Cnpj", typeof(string))]
        [XmlElement("Cpf", typeof(string))]
        [XmlChoiceIdentifier("ItemElementName")]
        public string Item;
        /// <summary>
        /// Has to be set together with Item. Its default is Cnpj (value 0), so a CPF stored in Item
        /// without setting this goes out inside &lt;Cnpj&gt;.
        /// </summary>
        [XmlIgnore]
        public ItemChoiceType ItemElementName;
    }

    /// <summary>
    /// IncludeInSchema false keeps this enum out of generated schemas; its member names have to
    /// equal the element names listed on Item, because they are matched by name.
    /// </summary>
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
        /// DataType "date" writes only the date part, as yyyy-MM-dd; any time of day held in
        /// Competencia is dropped on the way out.
        /// </summary>
        [XmlElement(DataType = "date")]
        public DateTime Competencia;
        public tcDadosServico Servico;
        public tcIdentificacaoPrestador Prestador;
        public tcDadosTomador Tomador;
        /// <summary>
        /// Null omits Intermediario; a non-null instance of the empty class writes
        /// &lt;Intermediario /&gt;.
        /// </summary>
        public tcDadosIntermediario Intermediario;
        /// <summary>
        /// Written only when RegimeEspecialTributacaoSpecified is true. OptanteSimplesNacional and
        /// IncentivoFiscal have no flag, so they are always written, a value of 0 included.
        /// </summary>
        public sbyte RegimeEspecialTributacao;
        [XmlIgnore]
        public bool RegimeEspecialTributacaoSpecified;
        public sbyte OptanteSimplesNacional;
        public sbyte IncentivoFiscal;
        /// <summary>
        /// Attribute of InfDeclaracaoPrestacaoServico, left out when null; AssinaXML's default
        /// lookup reads an Id attribute, so this is the value to set when this element is the one
        /// signed.
        /// </summary>
        [XmlAttribute]
        public string Id;
    }

    public class tcInfRps
    {
        public tcIdentificacaoRps IdentificacaoRps;
        /// <summary>
        /// Date-only, like Competencia.
        /// </summary>
        [XmlElement(DataType = "date")]
        public DateTime DataEmissao;
        /// <summary>
        /// No flag: a freshly built object writes &lt;Status&gt;0&lt;/Status&gt;.
        /// </summary>
        public sbyte Status;
        /// <summary>
        /// Null leaves out the RpsSubstituido element entirely.
        /// </summary>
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
        /// <summary>
        /// Always written, 0 included.
        /// </summary>
        public sbyte IssRetido;
        /// <summary>
        /// Left out unless ResponsavelRetencaoSpecified is true.
        /// </summary>
        public sbyte ResponsavelRetencao;
        [XmlIgnore]
        public bool ResponsavelRetencaoSpecified;
        /// <summary>
        /// An enum rather than a string: the text written comes from each member's XmlEnum, so
        /// Item0107 becomes "01.07". An unassigned field holds Item0101 (value 0) and goes out as
        /// "01.01".
        /// </summary>
        public tsItemListaServico ItemListaServico;
        /// <summary>
        /// Needs CodigoCnaeSpecified; with the flag true and the value 0 it writes
        /// &lt;CodigoCnae&gt;0&lt;/CodigoCnae&gt;.
        /// </summary>
        public int CodigoCnae;
        [XmlIgnore]
        public bool CodigoCnaeSpecified;
        public string CodigoTributacaoMunicipio;
        public string Discriminacao;
        /// <summary>
        /// No flag, so it is always written, 0 included.
        /// </summary>
        public int CodigoMunicipio;
        /// <summary>
        /// A string here: left out when null and otherwise written as is.
        /// </summary>
        public string CodigoPais;
        public sbyte ExigibilidadeISS;
        /// <summary>
        /// Left out unless MunicipioIncidenciaSpecified is true.
        /// </summary>
        public int MunicipioIncidencia;
        [XmlIgnore]
        public bool MunicipioIncidenciaSpecified;
        public string NumeroProcesso;
    }

    public class tcValoresDeclaracaoServico
    {
        /// <summary>
        /// ValorServicos is the one amount with no flag. Decimals are written in invariant form
        /// with their own scale: 1500.50m writes "1500.50" and 1500.5m writes "1500.5"; no rounding
        /// happens here.
        /// </summary>
        public decimal ValorServicos;
        /// <summary>
        /// Setting ValorDeducoes to 10 while leaving ValorDeducoesSpecified false leaves the
        /// deduction out altogether. Each amount below follows the same pairing.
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
        /// <summary>
        /// Written exactly as held, with no scaling between fraction and percent.
        /// </summary>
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
        /// <summary>
        /// Left out unless CodigoMunicipioSpecified is true.
        /// </summary>
        public int CodigoMunicipio;
        [XmlIgnore]
        public bool CodigoMunicipioSpecified;
        /// <summary>
        /// The member name is the text, so PA writes "PA". Written only with UfSpecified; an unset
        /// field holds AC, value 0.
        /// </summary>
        public tsUf Uf;
        [XmlIgnore]
        public bool UfSpecified;
        /// <summary>
        /// A string here but an int in nfsetipos.tcEndereco, so copying between them needs a
        /// conversion.
        /// </summary>
        public string CodigoPais;
        public string Cep;
    }

    public class tcContato
    {
        public string Telefone;
        public string Email;
    }

    // The plugin sends no intermediary: it only clears the field.
    public class tcDadosIntermediario
    {
    }

    /// <summary>
    /// Root of a lot query: Prestador first, then Protocolo, in field order.
    /// </summary>
    [XmlRoot(Namespace = "http://www.abrasf.org.br/nfse.xsd")]
    public class ConsultarLoteRpsEnvio
    {
        public tcIdentificacaoPrestador Prestador;
        public string Protocolo;
    }

    [XmlRoot(Namespace = "http://www.abrasf.org.br/nfse.xsd")]
    public class ConsultarNfseRpsEnvio
    {
        public tcIdentificacaoRps IdentificacaoRps;
        public tcIdentificacaoPrestador Prestador;
    }

    [XmlRoot(Namespace = "http://www.abrasf.org.br/nfse.xsd")]
    public class ConsultarNfseFaixaEnvio
    {
        public tcIdentificacaoPrestador Prestador;
        /// <summary>
        /// Both bounds are strings and are written as given; a null Faixa is left out.
        /// </summary>
        public ConsultarNfseFaixaEnvioFaixa Faixa;
        /// <summary>
        /// A null Pagina is left out.
        /// </summary>
        public string Pagina;
    }

    public class ConsultarNfseFaixaEnvioFaixa
    {
        public string NumeroNfseInicial;
        public string NumeroNfseFinal;
    }

    [XmlRoot(Namespace = "http://www.abrasf.org.br/nfse.xsd")]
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
        /// <summary>
        /// Left out unless CodigoCancelamentoSpecified is true.
        /// </summary>
        public sbyte CodigoCancelamento;
        [XmlIgnore]
        public bool CodigoCancelamentoSpecified;
        /// <summary>
        /// Attribute of InfPedidoCancelamento; it is the value AssinaXML's default Id lookup finds
        /// when this element is signed.
        /// </summary>
        [XmlAttribute]
        public string Id;
    }

    public class tcIdentificacaoNfse
    {
        public string Numero;
        public tcCpfCnpj CpfCnpj;
        public string InscricaoMunicipal;
        /// <summary>
        /// No flag: always written, 0 included.
        /// </summary>
        public int CodigoMunicipio;
    }

    /* ============================================================================== */
    /* RESPOSTAS                                                                      */
    /* ============================================================================== */

    [XmlRoot(Namespace = "http://www.abrasf.org.br/nfse.xsd")]
    public class EnviarLoteRpsResposta
    {
        /// <summary>
        /// The element name of Items[i] sits at ItemsElementName[i]. NumeroLote and Protocolo are
        /// both strings, so the type alone cannot tell them apart. A reply with NumeroLote,
        /// DataRecebimento and Protocolo reads as three entries: a string marked NumeroLote, a
        /// DateTime, and a string marked Protocolo.
        /// </summary>
        [XmlElement("DataRecebimento", typeof(DateTime))]
        [XmlElement("ListaMensagemRetorno", typeof(ListaMensagemRetorno))]
        [XmlElement("NumeroLote", typeof(string))]
        [XmlElement("Protocolo", typeof(string))]
        [XmlChoiceIdentifier("ItemsElementName")]
        public object[] Items;
        /// <summary>
        /// Filled in step with Items when reading; when writing it must have the same length as
        /// Items.
        /// </summary>
        [XmlIgnore]
        public ItemsChoiceType3[] ItemsElementName;
    }

    /// <summary>
    /// Member names have to match the element names given on Items.
    /// </summary>
    [XmlType(IncludeInSchema = false)]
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
        /// There is no inner wrapper: each &lt;MensagemRetorno&gt; directly under
        /// ListaMensagemRetorno becomes one array entry.
        /// </summary>
        [XmlElement("MensagemRetorno")]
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
        /// <summary>
        /// The same flat list, but each message also names the RPS it refers to.
        /// </summary>
        [XmlElement("MensagemRetorno")]
        public tcMensagemRetornoLote[] MensagemRetorno;
    }

    public class tcMensagemRetornoLote
    {
        public tcIdentificacaoRps IdentificacaoRps;
        public string Codigo;
        public string Mensagem;
    }

    [XmlRoot(Namespace = "http://www.abrasf.org.br/nfse.xsd")]
    public class ConsultarLoteRpsResposta
    {
        /// <summary>
        /// Read as sbyte; text outside -128..127 makes deserialization throw.
        /// </summary>
        public sbyte Situacao;
        /// <summary>
        /// The runtime type of Item follows the element found: ListaNfse gives
        /// ConsultarLoteRpsRespostaListaNfse, and each message list gives its own type, so callers
        /// test the type before casting.
        /// </summary>
        [XmlElement("ListaMensagemRetorno", typeof(ListaMensagemRetorno))]
        [XmlElement("ListaMensagemRetornoLote", typeof(ListaMensagemRetornoLote))]
        [XmlElement("ListaNfse", typeof(ConsultarLoteRpsRespostaListaNfse))]
        public object Item;
    }

    public class ConsultarLoteRpsRespostaListaNfse
    {
        /// <summary>
        /// Flat list: each &lt;CompNfse&gt; becomes one entry.
        /// </summary>
        [XmlElement("CompNfse")]
        public tcCompNfse[] CompNfse;
    }

    [XmlRoot(Namespace = "http://www.abrasf.org.br/nfse.xsd")]
    public class ConsultarNfseRpsResposta
    {
        /// <summary>
        /// Either a single CompNfse or the error list, told apart by runtime type.
        /// </summary>
        [XmlElement("CompNfse", typeof(tcCompNfse))]
        [XmlElement("ListaMensagemRetorno", typeof(ListaMensagemRetorno))]
        public object Item;
    }

    [XmlRoot(Namespace = "http://www.abrasf.org.br/nfse.xsd")]
    public class ConsultarNfseFaixaResposta
    {
        /// <summary>
        /// Either the page of notes or the error list, told apart by runtime type.
        /// </summary>
        [XmlElement("ListaMensagemRetorno", typeof(ListaMensagemRetorno))]
        [XmlElement("ListaNfse", typeof(ConsultarNfseFaixaRespostaListaNfse))]
        public object Item;
    }

    public class ConsultarNfseFaixaRespostaListaNfse
    {
        [XmlElement("CompNfse")]
        public tcCompNfse[] CompNfse;
    }

    [XmlRoot(Namespace = "http://www.abrasf.org.br/nfse.xsd")]
    public class CancelarNfseResposta
    {
        /// <summary>
        /// RetCancelamento is read into tcRetCancelamento, which wraps the NfseCancelamento
        /// confirmation.
        /// </summary>
        [XmlElement("ListaMensagemRetorno", typeof(ListaMensagemRetorno))]
        [XmlElement("RetCancelamento", typeof(tcRetCancelamento))]
        public object Item;
    }

    public class tcRetCancelamento
    {
        public tcCancelamentoNfse NfseCancelamento;
    }

    public class tcCancelamentoNfse
    {
        public tcConfirmacaoCancelamento Confirmacao;
        [XmlAttribute]
        public string versao;
    }

    public class tcConfirmacaoCancelamento
    {
        public tcPedidoCancelamento Pedido;
        /// <summary>
        /// No DataType, so this is read as a full xs:dateTime, unlike the date-only request fields.
        /// </summary>
        public DateTime DataHora;
    }

    public class tcCompNfse
    {
        public tcNfse Nfse;
    }

    public class tcNfse
    {
        public tcInfNfse InfNfse;
        [XmlAttribute]
        public string versao;
    }

    public class tcInfNfse
    {
        public string Numero;
        public string CodigoVerificacao;
        /// <summary>
        /// Full dateTime in the reply, unlike the date-only DataEmissao in tcInfRps.
        /// </summary>
        public DateTime DataEmissao;
        public tcValoresNfse ValoresNfse;
        /// <summary>
        /// ValorCreditoSpecified is set only when the element is present; without it ValorCredito
        /// stays 0, so check the flag first.
        /// </summary>
        public decimal ValorCredito;
        [XmlIgnore]
        public bool ValorCreditoSpecified;
        /// <summary>
        /// tcDadosPrestador holds only Endereco; XmlSerializer skips any other child elements of
        /// PrestadorServico by default.
        /// </summary>
        public tcDadosPrestador PrestadorServico;
        public tcIdentificacaoOrgaoGerador OrgaoGerador;
        /// <summary>
        /// Uses the request types, so its Competencia is read date-only and its ItemListaServico
        /// has to match a member of tsItemListaServico.
        /// </summary>
        public tcDeclaracaoPrestacaoServico DeclaracaoPrestacaoServico;
        [XmlAttribute]
        public string Id;
    }

    public class tcValoresNfse
    {
        public decimal BaseCalculo;
        [XmlIgnore]
        public bool BaseCalculoSpecified;
        public decimal Aliquota;
        [XmlIgnore]
        public bool AliquotaSpecified;
        public decimal ValorIss;
        [XmlIgnore]
        public bool ValorIssSpecified;
        /// <summary>
        /// No flag: an absent element reads as 0.
        /// </summary>
        public decimal ValorLiquidoNfse;
    }

    public class tcDadosPrestador
    {
        public tcEndereco Endereco;
    }

    public class tcIdentificacaoOrgaoGerador
    {
        public int CodigoMunicipio;
        /// <summary>
        /// Read by member name; a value with no member makes deserialization throw.
        /// </summary>
        public tsUf Uf;
    }

    /* ============================================================================== */
    /* TIPOS SIMPLES                                                                  */
    /* ============================================================================== */

    public enum tsUf
    {
        /// <summary>
        /// With no XmlEnum, the member name is the XML text; AC, value 0, is what any unset tsUf
        /// field holds.
        /// </summary>
        AC,
        AL,
        AM,
        AP,
        BA,
        CE,
        DF,
        ES,
        GO,
        MA,
        MG,
        MS,
        MT,
        PA,
        PB,
        PE,
        PI,
        PR,
        RJ,
        RN,
        RO,
        RR,
        RS,
        SC,
        SE,
        SP,
        TO,
    }

    // Service list of LC 116/2003, written as "NN.NN".
    public enum tsItemListaServico
    {
        /// <summary>
        /// The XmlEnum text, not the member name, appears in XML. Only codes that have a member can
        /// be written or read; a reply carrying any other code makes deserialization throw.
        /// </summary>
        [XmlEnum("01.01")] Item0101,
        [XmlEnum("01.02")] Item0102,
        [XmlEnum("01.03")] Item0103,
        [XmlEnum("01.04")] Item0104,
        [XmlEnum("01.05")] Item0105,
        [XmlEnum("01.06")] Item0106,
        [XmlEnum("01.07")] Item0107,
        [XmlEnum("01.08")] Item0108,
        [XmlEnum("02.01")] Item0201,
        [XmlEnum("03.02")] Item0302,
        [XmlEnum("03.03")] Item0303,
        [XmlEnum("03.04")] Item0304,
        [XmlEnum("03.05")] Item0305,
        [XmlEnum("04.01")] Item0401,
        [XmlEnum("04.02")] Item0402,
        [XmlEnum("04.03")] Item0403,
        [XmlEnum("04.04")] Item0404,
        [XmlEnum("04.05")] Item0405,
        [XmlEnum("04.06")] Item0406,
        [XmlEnum("04.07")] Item0407,
        [XmlEnum("04.08")] Item0408,
        [XmlEnum("04.09")] Item0409,
        [XmlEnum("04.10")] Item0410,
        [XmlEnum("04.11")] Item0411,
        [XmlEnum("04.12")] Item0412,
        [XmlEnum("04.13")] Item0413,
        [XmlEnum("04.14")] Item0414,
        [XmlEnum("04.15")] Item0415,
        [XmlEnum("04.16")] Item0416,
        [XmlEnum("04.17")] Item0417,
        [XmlEnum("04.18")] Item0418,
        [XmlEnum("04.19")] Item0419,
        [XmlEnum("04.20")] Item0420,
        [XmlEnum("04.21")] Item0421,
        [XmlEnum("04.22")] Item0422,
        [XmlEnum("04.23")] Item0423,
        [XmlEnum("05.01")] Item0501,
        [XmlEnum("05.02")] Item0502,
        [XmlEnum("05.03")] Item0503,
        [XmlEnum("05.04")] Item0504,
        [XmlEnum("05.05")] Item0505,
        [XmlEnum("05.06")] Item0506,
        [XmlEnum("05.07")] Item0507,
        [XmlEnum("05.08")] Item0508,
        [XmlEnum("05.09")] Item0509,
        [XmlEnum("06.01")] Item0601,
        [XmlEnum("06.02")] Item0602,
        [XmlEnum("06.03")] Item0603,
        [XmlEnum("06.04")] Item0604,
        [XmlEnum("06.05")] Item0605,
        [XmlEnum("07.01")] Item0701,
        [XmlEnum("07.02")] Item0702,
        [XmlEnum("07.03")] Item0703,
        [XmlEnum("07.04")] Item0704,
        [XmlEnum("07.05")] Item0705,
        [XmlEnum("07.06")] Item0706,
        [XmlEnum("07.07")] Item0707,
        [XmlEnum("07.08")] Item0708,
        [XmlEnum("07.09")] Item0709,
        [XmlEnum("07.10")] Item0710,
        [XmlEnum("07.11")] Item0711,
        [XmlEnum("07.12")] Item0712,
        [XmlEnum("07.13")] Item0713,
        [XmlEnum("07.16")] Item0716,
        [XmlEnum("07.17")] Item0717,
        [XmlEnum("07.18")] Item0718,
        [XmlEnum("07.19")] Item0719,
        [XmlEnum("07.20")] Item0720,
        [XmlEnum("07.21")] Item0721,
        [XmlEnum("07.22")] Item0722,
        [XmlEnum("08.01")] Item0801,
        [XmlEnum("08.02")] Item0802,
        [XmlEnum("09.01")] Item0901,
        [XmlEnum("09.02")] Item0902,
        [XmlEnum("09.03")] Item0903,
        [XmlEnum("10.01")] Item1001,
        [XmlEnum("10.02")] Item1002,
        [XmlEnum("10.03")] Item1003,
        [XmlEnum("10.04")] Item1004,
        [XmlEnum("10.05")] Item1005,
        [XmlEnum("10.06")] Item1006,
        [XmlEnum("10.07")] Item1007,
        [XmlEnum("10.08")] Item1008,
        [XmlEnum("10.09")] Item1009,
        [XmlEnum("10.10")] Item1010,
        [XmlEnum("11.01")] Item1101,
        [XmlEnum("11.02")] Item1102,
        [XmlEnum("11.03")] Item1103,
        [XmlEnum("11.04")] Item1104,
        [XmlEnum("12.01")] Item1201,
        [XmlEnum("12.02")] Item1202,
        [XmlEnum("12.03")] Item1203,
        [XmlEnum("12.04")] Item1204,
        [XmlEnum("12.05")] Item1205,
        [XmlEnum("12.06")] Item1206,
        [XmlEnum("12.07")] Item1207,
        [XmlEnum("12.08")] Item1208,
        [XmlEnum("12.09")] Item1209,
        [XmlEnum("12.10")] Item1210,
        [XmlEnum("12.11")] Item1211,
        [XmlEnum("12.12")] Item1212,
        [XmlEnum("12.13")] Item1213,
        [XmlEnum("12.14")] Item1214,
        [XmlEnum("12.15")] Item1215,
        [XmlEnum("12.16")] Item1216,
        [XmlEnum("12.17")] Item1217,
        [XmlEnum("13.02")] Item1302,
        [XmlEnum("13.03")] Item1303,
        [XmlEnum("13.04")] Item1304,
        [XmlEnum("13.05")] Item1305,
        [XmlEnum("14.01")] Item1401,
        [XmlEnum("14.02")] Item1402,
        [XmlEnum("14.03")] Item1403,
        [XmlEnum("14.04")] Item1404,
        [XmlEnum("14.05")] Item1405,
        [XmlEnum("14.06")] Item1406,
        [XmlEnum("14.07")] Item1407,
        [XmlEnum("14.08")] Item1408,
        [XmlEnum("14.09")] Item1409,
        [XmlEnum("14.10")] Item1410,
        [XmlEnum("14.11")] Item1411,
        [XmlEnum("14.12")] Item1412,
        [XmlEnum("14.13")] Item1413,
        [XmlEnum("15.01")] Item1501,
        [XmlEnum("15.02")] Item1502,
        [XmlEnum("15.03")] Item1503,
        [XmlEnum("15.04")] Item1504,
        [XmlEnum("15.05")] Item1505,
        [XmlEnum("15.06")] Item1506,
        [XmlEnum("15.07")] Item1507,
        [XmlEnum("15.08")] Item1508,
        [XmlEnum("15.09")] Item1509,
        [XmlEnum("15.10")] Item1510,
        [XmlEnum("15.11")] Item1511,
        [XmlEnum("15.12")] Item1512,
        [XmlEnum("15.13")] Item1513,
        [XmlEnum("15.14")] Item1514,
        [XmlEnum("15.15")] Item1515,
        [XmlEnum("15.16")] Item1516,
        [XmlEnum("15.17")] Item1517,
        [XmlEnum("15.18")] Item1518,
        [XmlEnum("16.01")] Item1601,
        [XmlEnum("17.01")] Item1701,
        [XmlEnum("17.02")] Item1702,
        [XmlEnum("17.03")] Item1703,
        [XmlEnum("17.04")] Item1704,
        [XmlEnum("17.05")] Item1705,
        [XmlEnum("17.06")] Item1706,
        [XmlEnum("17.08")] Item1708,
        [XmlEnum("17.09")] Item1709,
        [XmlEnum("17.10")] Item1710,
        [XmlEnum("17.11")] Item1711,
        [XmlEnum("17.12")] Item1712,
        [XmlEnum("17.13")] Item1713,
        [XmlEnum("17.14")] Item1714,
        [XmlEnum("17.15")] Item1715,
        [XmlEnum("17.16")] Item1716,
        [XmlEnum("17.17")] Item1717,
        [XmlEnum("17.18")] Item1718,
        [XmlEnum("17.19")] Item1719,
        [XmlEnum("17.20")] Item1720,
        [XmlEnum("17.21")] Item1721,
        [XmlEnum("17.22")] Item1722,
        [XmlEnum("17.23")] Item1723,
        [XmlEnum("17.24")] Item1724,
        [XmlEnum("18.01")] Item1801,
        [XmlEnum("19.01")] Item1901,
        [XmlEnum("20.01")] Item2001,
        [XmlEnum("20.02")] Item2002,
        [XmlEnum("20.03")] Item2003,
        [XmlEnum("21.01")] Item2101,
        [XmlEnum("22.01")] Item2201,
        [XmlEnum("23.01")] Item2301,
        [XmlEnum("24.01")] Item2401,
        [XmlEnum("25.01")] Item2501,
        [XmlEnum("25.02")] Item2502,
        [XmlEnum("25.03")] Item2503,
        [XmlEnum("25.04")] Item2504,
        [XmlEnum("26.01")] Item2601,
        [XmlEnum("27.01")] Item2701,
        [XmlEnum("28.01")] Item2801,
        [XmlEnum("29.01")] Item2901,
        [XmlEnum("30.01")] Item3001,
        [XmlEnum("31.01")] Item3101,
        [XmlEnum("32.01")] Item3201,
        [XmlEnum("33.01")] Item3301,
        [XmlEnum("34.01")] Item3401,
        [XmlEnum("35.01")] Item3501,
        [XmlEnum("36.01")] Item3601,
        [XmlEnum("37.01")] Item3701,
        [XmlEnum("38.01")] Item3801,
        [XmlEnum("39.01")] Item3901,
        /// <summary>
        /// Member order only sets the numeric values, which XmlSerializer does not write; a new
        /// code needs a member with its own XmlEnum text.
        /// </summary>
        [XmlEnum("40.01")] Item4001,
    }
}
