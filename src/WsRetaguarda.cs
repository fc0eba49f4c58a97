/*
 * Wraps calls to a remote retaguarda service. Each nested class derives from WsRetaguarda, and its
 * methods build an xmlIntegracao element from their arguments. That element is written unindented
 * as UTF-8, compressed with Zip.ComprimirArquivo and passed to one service operation along with
 * the domain password from Registro_SenhaWS. The service's out number and text are copied into
 * RetNumero and RetTexto, and the reply is decompressed, parsed and returned as XML or reduced to
 * one value. Every call creates its own proxy from this instance's timeout and URL. When an
 * exception occurs, RetNumero becomes 1 and RetTexto becomes "Erro: " plus the message, and the
 * method returns null, 0 or false, so callers should read RetNumero after each call.
 */
namespace CyveLix.Retaguarda.Code {    
    using System;
    using System.Text;
    using Zenlenex_Framework.Util;
    using System.Xml.Linq;

    /// <summary>
    /// Base for every nested client. Because each nested class derives from it, each client object
    /// carries its own timeout and URL, so changing URL on one object leaves the others on their
    /// own value.
    /// </summary>
    public class WsRetaguarda : clPropriedades
    {        
        /// <summary>
        /// 600 * 1000 = 600000, copied into the proxy's Timeout at the start of every call; read as
        /// milliseconds, this is ten minutes.
        /// </summary>
        private int timeout = 600 * 1000;
        private string url = "https://wsretaguarda.example/v001/serviceretaguarda.asmx";
        /// <summary>
        /// Each new instance starts with the default endpoint. Set URL before calling a method,
        /// since every method copies it into a fresh proxy when it begins.
        /// </summary>
        public string URL { get { return this.url; } set { this.url = value; } }

        # region Status
        public class Status : WsRetaguarda
        {
            /// <summary>
            /// RetNumero 0 and the running text are set before the call, so a successful call
            /// leaves them that way, and the service's integer is returned unchanged. An exception
            /// also ends in a return of 0, so RetNumero (then 1) is the only way to tell a failure
            /// from a status of 0.
            /// </summary>
            public int RetStatusServico()
            {
                CyveLix.Retaguarda.Code.wsRetaguarda.serviceRetaguarda ws = new CyveLix.Retaguarda.Code.wsRetaguarda.serviceRetaguarda();
                // A nested class can read the private timeout field because it is declared inside
                // WsRetaguarda.
                ws.Timeout = this.timeout;
                ws.Url = this.URL;                

                try
                {
                    RetNumero = 0;
                    RetTexto = "Serviço em Funcionamento";

                    return ws.retStatusServico();
                }
                catch (Exception ex)
                {
                    RetNumero = 1;
                    RetTexto = "Erro: " + ex.Message;
                }
                // Reached only through the catch, since the try always returns.
                return 0;
            }
        }
        #endregion
        
        #region Produto
        public class Produto : WsRetaguarda
        {            
            #region RetornarProdutoEstoque (byte[] xProduto_Filtro)
            /// <summary>
            /// All four values are always sent, even an id of 0. A null code yields an empty
            /// CodProduto element because LINQ to XML ignores null content. Returns the parsed
            /// reply, or null after an exception.
            /// </summary>
            public XElement Registro_RetornarProdutoEstoque(string xDominio, int xIdProduto, string xCodProduto, int xIdUsuario)
            {
                CyveLix.Retaguarda.Code.wsRetaguarda.serviceRetaguarda ws = new CyveLix.Retaguarda.Code.wsRetaguarda.serviceRetaguarda();
                ws.Timeout = this.timeout;
                ws.Url = this.URL;

                XElement xInt = new XElement("xmlIntegracao");
                xInt.Add(new XElement("Dominio", xDominio));
                xInt.Add(new XElement("IdUsuario", xIdUsuario));
                xInt.Add(new XElement("IdProduto", xIdProduto));
                xInt.Add(new XElement("CodProduto", xCodProduto));

                try
                {
                    int mRetNumero = 0;
                    string mRetTexto = String.Empty;

                    // The element is written without indentation, encoded as UTF-8 and compressed.
                    // The reply takes the reverse path (decompress, decode UTF-8, parse) before
                    // the method returns it.
                    byte[] fArgumentos = Zenlenex_Framework.Util.Zip.ComprimirArquivo(Encoding.UTF8.GetBytes(xInt.ToString(SaveOptions.DisableFormatting)));
                    // The out values land in locals first and are copied into RetNumero and
                    // RetTexto only once the call returns, so a call that throws leaves those
                    // fields to the catch.
                    byte[] fRetorno = ws.retProdutoEstoque(fArgumentos
                        , Zenlenex_Framework.Util.clPropriedades.Registro_SenhaWS(xDominio), out mRetNumero, out mRetTexto);

                    RetNumero = mRetNumero;
                    RetTexto = mRetTexto;
                    // Any failure while decompressing or parsing the reply is caught below and
                    // ends in null.
                    return XElement.Parse(Encoding.UTF8.GetString(Zenlenex_Framework.Util.Zip.DescomprimirArquivo(fRetorno)));
                }
                catch (Exception ex)
                {
                    RetNumero = 1;
                    RetTexto = "Erro: " + ex.Message;
                }
                // Reached only through the catch, since the try always returns.
                return null;
            }
            #endregion            
        }
        #endregion      

        #region Caixa
        public class Caixa : WsRetaguarda
        {
            #region SalvarRevisaoCaixa
            /// <summary>
            /// Returns true whenever the service sends back any reply bytes, whatever RetNumero
            /// says. It returns false for a null reply or an exception. The reply's content is
            /// never read, so the outcome of the save has to be taken from RetNumero and RetTexto.
            /// </summary>
            public Boolean Registro_SalvarRevisaoCaixa(string xDominio
                , Guid? xChaveCaixa
                , int xIdRegCadastro
                , int xIdRegProduto)
            {
                CyveLix.Retaguarda.Code.wsRetaguarda.serviceRetaguarda ws = new CyveLix.Retaguarda.Code.wsRetaguarda.serviceRetaguarda();
                ws.Timeout = this.timeout;
                ws.Url = this.URL;

                XElement xInt = new XElement("xmlIntegracao");
                xInt.Add(new XElement("Dominio", xDominio));
                // A null xChaveCaixa still adds the element: LINQ to XML ignores null content, so
                // an empty ChaveCaixa is sent rather than none.
                xInt.Add(new XElement("ChaveCaixa", xChaveCaixa));
                xInt.Add(new XElement("IdRegCadastro", xIdRegCadastro));
                // The tag sent is IdRegProdutos, with a plural ending, not the parameter's name.
                xInt.Add(new XElement("IdRegProdutos", xIdRegProduto));

                try
                {
                    int mRetNumero = 0;
                    string mRetTexto = String.Empty;

                    byte[] fArgumentos = Zenlenex_Framework.Util.Zip.ComprimirArquivo(Encoding.UTF8.GetBytes(xInt.ToString(SaveOptions.DisableFormatting)));
                    byte[] fRetorno = ws.evSalvarRevisoesCaixa(fArgumentos
                        , Zenlenex_Framework.Util.clPropriedades.Registro_SenhaWS(xDominio), out mRetNumero, out mRetTexto);

                    RetNumero = mRetNumero;
                    RetTexto = mRetTexto;

                    if (fRetorno != null)
                        return true;
                    else
                        return false;
                }
                catch (Exception ex)
                {
                    RetNumero = 1;
                    RetTexto = "Erro: " + ex.Message;
                    return false;
                }
            }
            #endregion
            
        }
        #endregion

        # region Financeiro
        public class Financeiro : WsRetaguarda
        {            
            #region SalvarPagamento              
            /// <summary>
            /// Besides its arguments, this sends the inherited Id_Master and Id_LojaMaster and
            /// passes Id_LojaMaster to Registro_SenhaWS, so their current values shape both the
            /// payload and the password. Returns the idFinPag GUID from the reply. A null reply
            /// gives null while RetNumero and RetTexto keep what the service sent.
            /// </summary>
            public Guid? Registro_SalvarPagamento(string xDominio, int xIdPag, string xNumDoc, string xHistorico, DateTime xDataPag, decimal xValorTotal, decimal xMulta, decimal xJuros, XElement xXmlFinanceiro)
            {
                CyveLix.Retaguarda.Code.wsRetaguarda.serviceRetaguarda ws = new CyveLix.Retaguarda.Code.wsRetaguarda.serviceRetaguarda();
                ws.Timeout = this.timeout;
                ws.Url = this.URL;

                XElement xInt = new XElement("xmlIntegracao");
                xInt.Add(new XElement("Dominio", xDominio));
                xInt.Add(new XElement("IdMaster", Id_Master));
                xInt.Add(new XElement("IdLoja", Id_LojaMaster));
                xInt.Add(new XElement("IdPag", xIdPag));
                xInt.Add(new XElement("NumDoc", xNumDoc));                    
                // DateTime and decimal content is formatted by LINQ to XML in XML schema form, not
                // the machine culture. For example, 14:07:09 on 5 March 2024 goes out as
                // 2024-03-05T14:07:09, plus fractions or an offset when the value carries them,
                // and 1234.5m goes out as 1234.5.
                xInt.Add(new XElement("DataPag", xDataPag));
                xInt.Add(new XElement("Historico", xHistorico));
                xInt.Add(new XElement("Valor", xValorTotal));
                xInt.Add(new XElement("Multa", xMulta));
                xInt.Add(new XElement("Juros", xJuros));
                // The caller's element is nested inside an XmlFinanceiro wrapper rather than sent
                // as the wrapper itself.
                xInt.Add(new XElement("XmlFinanceiro", xXmlFinanceiro));

                try
                {
                    int mRetNumero = 0;
                    string mRetTexto = String.Empty;

                    byte[] fArgumentos = Zenlenex_Framework.Util.Zip.ComprimirArquivo(Encoding.UTF8.GetBytes(xInt.ToString(SaveOptions.DisableFormatting)));
                    // This two-argument overload of Registro_SenhaWS, taking the store id with the
                    // domain, is used by every Financeiro method; the other classes pass the
                    // domain alone.
                    byte[] fRetorno = ws.evSalvarPagamentoFinanceiro(fArgumentos
                        , Zenlenex_Framework.Util.clPropriedades.Registro_SenhaWS(xDominio, Id_LojaMaster), out mRetNumero, out mRetTexto);

                    RetNumero = mRetNumero;
                    RetTexto = mRetTexto;

                    if (fRetorno != null)
                    {
                        XElement xRetorno = XElement.Parse(Encoding.UTF8.GetString(Zip.DescomprimirArquivo(fRetorno)));
                        // Converte.CGuidElement receives the element itself, so a reply without
                        // idFinPag passes null on to it instead of throwing here.
                        return Converte.CGuidElement(xRetorno.Element("idFinPag"));
                    }
                }
                catch (Exception ex)
                {
                    RetNumero = 1;
                    RetTexto = "Erro: " + ex.Message;
                    return null;
                }
                // Reached only when the service returned null bytes without an exception.
                return null;
            }
            #endregion            

            #region Salvar Pagamento Agrupado
            /// <summary>
            /// Same envelope as Registro_SalvarPagamento, minus the per-payment fields. The whole
            /// parsed reply is returned for the caller to read, or null when the reply is null or
            /// an exception occurs.
            /// </summary>
            public XElement Registro_SalvarPagamentoAgrupado(string xDominio
                , DateTime xDataPag
                , XElement xXmlFinanceiro)
            {
                CyveLix.Retaguarda.Code.wsRetaguarda.serviceRetaguarda ws = new CyveLix.Retaguarda.Code.wsRetaguarda.serviceRetaguarda();
                ws.Timeout = this.timeout;
                ws.Url = this.URL;

                XElement xInt = new XElement("xmlIntegracao");
                xInt.Add(new XElement("Dominio", xDominio));
                xInt.Add(new XElement("IdMaster", Id_Master));
                xInt.Add(new XElement("IdLoja", Id_LojaMaster));
                xInt.Add(new XElement("DataPag", xDataPag));
                xInt.Add(new XElement("XmlFinanceiro", xXmlFinanceiro));

                try
                {
                    int mRetNumero = 0;
                    string mRetTexto = String.Empty;

                    byte[] fArgumentos = Zenlenex_Framework.Util.Zip.ComprimirArquivo(Encoding.UTF8.GetBytes(xInt.ToString(SaveOptions.DisableFormatting)));
                    byte[] fRetorno = ws.evSalvarPagamentoFinanceiroAgrupado(fArgumentos
                        , Zenlenex_Framework.Util.clPropriedades.Registro_SenhaWS(xDominio, Id_LojaMaster), out mRetNumero, out mRetTexto);

                    RetNumero = mRetNumero;
                    RetTexto = mRetTexto;
                    if (fRetorno != null)
                    {
                        return XElement.Parse(Encoding.UTF8.GetString(Zip.DescomprimirArquivo(fRetorno)));
                    }
                }
                catch (Exception ex)
                {
                    RetNumero = 1;
                    RetTexto = "Erro: " + ex.Message;
                    return null;
                }
                return null;
            }
            #endregion
            
            #region DeletarPagamento  
            /// <summary>
            /// Sends the payment's GUID with the inherited master and store ids and returns the
            /// idFinPag read back from the reply.
            /// </summary>
            public Guid? Registro_DeletarPagamento(string xDominio, Guid xIdFinPag)
            {
                CyveLix.Retaguarda.Code.wsRetaguarda.serviceRetaguarda ws = new CyveLix.Retaguarda.Code.wsRetaguarda.serviceRetaguarda();
                ws.Timeout = this.timeout;
                ws.Url = this.URL;

                XElement xInt = new XElement("xmlIntegracao");
                xInt.Add(new XElement("Dominio", xDominio));
                xInt.Add(new XElement("IdMaster", Id_Master));
                xInt.Add(new XElement("IdLoja", Id_LojaMaster));
                xInt.Add(new XElement("IdFinPag", xIdFinPag));

                try
                {
                    int mRetNumero = 0;
                    string mRetTexto = String.Empty;

                    byte[] fArgumentos = Zenlenex_Framework.Util.Zip.ComprimirArquivo(Encoding.UTF8.GetBytes(xInt.ToString(SaveOptions.DisableFormatting)));
                    byte[] fRetorno = ws.evDeletarPagamentoFinanceiro(fArgumentos
                        , Zenlenex_Framework.Util.clPropriedades.Registro_SenhaWS(xDominio, Id_LojaMaster), out mRetNumero, out mRetTexto);

                    RetNumero = mRetNumero;
                    RetTexto = mRetTexto;

                    if (fRetorno != null)
                    {
                        XElement xRetorno = XElement.Parse(Encoding.UTF8.GetString(Zip.DescomprimirArquivo(fRetorno)));
                        // Unlike Registro_SalvarPagamento, this reads .Value directly. A reply
                        // without idFinPag therefore throws a NullReferenceException, which the
                        // catch turns into RetNumero 1 and a null result.
                        return Converte.ToGuid(xRetorno.Element("idFinPag").Value);
                    }
                }
                catch (Exception ex)
                {
                    RetNumero = 1;
                    RetTexto = "Erro: " + ex.Message;
                    return null;
                }
                return null;
            }
            #endregion                     
        }
        # endregion

        #region Fidelidade

        public class Fidelidade : WsRetaguarda
        {            
            #region ProcessarFidelidade
            /// <summary>
            /// The caller's XML travels wrapped in ArquivoXml, alongside the integer option and the
            /// card password as elements inside the compressed payload. A null password gives an
            /// empty SenhaCartao element. Returns the parsed reply, or null for a null reply or an
            /// exception.
            /// </summary>
            public XElement Registro_ProcessarFidelidade(string xDominio
                , XElement xArquivoXml
                , Int32 xColImpViaCliente, string xSenhaCartao)
            {
                CyveLix.Retaguarda.Code.wsRetaguarda.serviceRetaguarda ws = new CyveLix.Retaguarda.Code.wsRetaguarda.serviceRetaguarda();
                ws.Timeout = this.timeout;
                ws.Url = this.URL;

                XElement xInt = new XElement("xmlIntegracao");
                xInt.Add(new XElement("Dominio", xDominio));
                xInt.Add(new XElement("ArquivoXml", xArquivoXml));
                xInt.Add(new XElement("ColImpViaCliente", xColImpViaCliente));
                xInt.Add(new XElement("SenhaCartao", xSenhaCartao));
                try
                {
                    int mRetNumero = 0;
                    string mRetTexto = String.Empty;

                    byte[] fArgumentos = Zenlenex_Framework.Util.Zip.ComprimirArquivo(Encoding.UTF8.GetBytes(xInt.ToString(SaveOptions.DisableFormatting)));
                    byte[] fRetorno = ws.evProcessarFidelidade(fArgumentos
                        , Zenlenex_Framework.Util.clPropriedades.Registro_SenhaWS(xDominio), out mRetNumero, out mRetTexto);

                    RetNumero = mRetNumero;
                    RetTexto = mRetTexto;

                    if (fRetorno != null)
                    {
                        return XElement.Parse(Encoding.UTF8.GetString(Zenlenex_Framework.Util.Zip.DescomprimirArquivo(fRetorno)));
                    }
                }
                catch (Exception ex)
                {
                    RetNumero = 1;
                    RetTexto = "Erro: " + ex.Message;
                    return null;
                }
                return null;
            }         
            #endregion  
            
            #region RetornarFidelidadePendente (Filtros)
            /// <summary>
            /// Each filter is added only when given: null or empty strings and null ids or dates
            /// leave their element out. With no filters at all, the service sees just the domain.
            /// </summary>
            public XElement Registro_RetornarFidelidadePendente(string xDominio
                , int? xIdCadastro
                , string xDocumento
                , String xNumCartao
                , DateTime? xDInicial
                , DateTime? xDFinal)
            {
                CyveLix.Retaguarda.Code.wsRetaguarda.serviceRetaguarda ws = new CyveLix.Retaguarda.Code.wsRetaguarda.serviceRetaguarda();
                ws.Timeout = this.timeout;
                ws.Url = this.URL;

                XElement xInt = new XElement("xmlIntegracao");
                xInt.Add(new XElement("Dominio", xDominio));
                if (!string.IsNullOrEmpty(xNumCartao)) { xInt.Add(new XElement("NumCartao", xNumCartao)); }
                if (xIdCadastro.HasValue) { xInt.Add(new XElement("IdCadastro", xIdCadastro)); }
                if (!string.IsNullOrEmpty(xDocumento)) { xInt.Add(new XElement("DocCadastro", xDocumento)); }                
                // The invariant culture keeps the "/" and ":" of the format, whatever the machine's
                // culture. For example, 5 March 2024 14:07:09 becomes "05/03/2024 14:07:09".
                if (xDInicial.HasValue) { xInt.Add(new XElement("DInicial", xDInicial.Value.ToString("dd/MM/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture))); }
                if (xDFinal.HasValue) { xInt.Add(new XElement("DFinal", xDFinal.Value.ToString("dd/MM/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture))); }
                
                try
                {
                    int mRetNumero = 0;
                    string mRetTexto = String.Empty;

                    byte[] fArgumentos = Zenlenex_Framework.Util.Zip.ComprimirArquivo(Encoding.UTF8.GetBytes(xInt.ToString(SaveOptions.DisableFormatting)));
                    byte[] fRetorno = ws.retFidelidadePendente(fArgumentos
                        , Zenlenex_Framework.Util.clPropriedades.Registro_SenhaWS(xDominio), out mRetNumero, out mRetTexto);

                    RetNumero = mRetNumero;
                    RetTexto = mRetTexto;

                    if (fRetorno != null)
                    {
                        return XElement.Parse(Encoding.UTF8.GetString(Zenlenex_Framework.Util.Zip.DescomprimirArquivo(fRetorno)));
                    }
                }
                catch (Exception ex)
                {
                    RetNumero = 1;
                    RetTexto = "Erro: " + ex.Message;
                    return null;
                }
                return null;
            }
            #endregion  
        }
        #endregion

        #region Movimentação

        public class Movimentacao : WsRetaguarda
        {            
            # region Retornar NNf Ultima Movimentacao
            /// <summary>
            /// The store id comes from the parameter here, not from the inherited Id_LojaMaster.
            /// Returns the ultNNF value through Converte.CIntElement. An exception also yields 0,
            /// so check RetNumero before treating 0 as a real number.
            /// </summary>
            public Int32 Registro_RetornarNNfUltimaMov(string xDominio, int xTpMov, int xNumCaixa, int xIdLoja)
            {
                CyveLix.Retaguarda.Code.wsRetaguarda.serviceRetaguarda ws = new CyveLix.Retaguarda.Code.wsRetaguarda.serviceRetaguarda();
                ws.Timeout = this.timeout;
                ws.Url = this.URL;

                XElement xInt = new XElement("xmlIntegracao");
                xInt.Add(new XElement("Dominio", xDominio));
                xInt.Add(new XElement("TpMov", xTpMov));
                xInt.Add(new XElement("NumCaixa", xNumCaixa));
                xInt.Add(new XElement("IdLoja", xIdLoja));

                try
                {
                    int mRetNumero = 0;
                    string mRetTexto = String.Empty;

                    byte[] fArgumentos = Zenlenex_Framework.Util.Zip.ComprimirArquivo(Encoding.UTF8.GetBytes(xInt.ToString(SaveOptions.DisableFormatting)));
                    byte[] fRetorno = ws.retNNfMovimentacaoAtual(fArgumentos
                        , Zenlenex_Framework.Util.clPropriedades.Registro_SenhaWS(xDominio), out mRetNumero, out mRetTexto);

                    RetNumero = mRetNumero;
                    RetTexto = mRetTexto;

                    // The reply is decompressed and parsed without a null check; any failure there
                    // goes to the catch and yields 0.
                    XElement xRetorno = XElement.Parse(Encoding.UTF8.GetString(Zip.DescomprimirArquivo(fRetorno)));
                    return Converte.CIntElement(xRetorno.Element("ultNNF"));
                }
                catch (Exception ex)
                {
                    RetNumero = 1;
                    RetTexto = "Erro: " + ex.Message;
                    return 0;
                }
            }
            #endregion          
              
            #region Salvar Mov Status
            /// <summary>
            /// xRetNumero and xRetTexto are values sent to the service. They are separate from the
            /// RetNumero and RetTexto results set after the call. Returns the mov_idStatus GUID
            /// from the reply, or null after an exception.
            /// </summary>
            public Guid? Registro_SalvarMovStatus(string xDominio, Guid? xIdMov, int xTpStatus
                , string xNFRef = "", XElement xArqXml = null, int? xRetNumero = null, string xRetTexto = "")
            {
                CyveLix.Retaguarda.Code.wsRetaguarda.serviceRetaguarda ws = new CyveLix.Retaguarda.Code.wsRetaguarda.serviceRetaguarda();
                ws.Timeout = this.timeout;
                ws.Url = this.URL;

                XElement xInt = new XElement("xmlIntegracao");
                xInt.Add(new XElement("Dominio", xDominio));
                // IdMov is always sent. A null xIdMov gives an empty element rather than leaving
                // it out, unlike the optional fields below.
                xInt.Add(new XElement("IdMov", xIdMov));
                xInt.Add(new XElement("IdMaster", Id_Master));
                xInt.Add(new XElement("IdLoja", Id_LojaMaster));
                xInt.Add(new XElement("TpStatus", xTpStatus));
                
                // Optional text fields go in only when Converte.CString of them has a length. The
                // NF reference is sent under the tag NRef.
                if (Converte.CString(xNFRef).Length > 0) 
                    xInt.Add(new XElement("NRef", xNFRef)); 

                if (xArqXml != null)
                    xInt.Add(new XElement("ArqXml", xArqXml));

                // Only null omits this; a value of 0 is still sent.
                if (xRetNumero != null)
                    xInt.Add(new XElement("RetNumero", xRetNumero));

                if (Converte.CString(xRetTexto).Length > 0) 
                    xInt.Add(new XElement("RetTexto", xRetTexto));
                
                try
                {
                    int mRetNumero = 0;
                    string mRetTexto = String.Empty;

                    byte[] fArgumentos = Zenlenex_Framework.Util.Zip.ComprimirArquivo(Encoding.UTF8.GetBytes(xInt.ToString(SaveOptions.DisableFormatting)));
                    byte[] fRetorno = ws.evSalvarMovStatus(fArgumentos
                        , Zenlenex_Framework.Util.clPropriedades.Registro_SenhaWS(xDominio), out mRetNumero, out mRetTexto);

                    RetNumero = mRetNumero;
                    RetTexto = mRetTexto;
                    XElement xRetorno = XElement.Parse(Encoding.UTF8.GetString(Zip.DescomprimirArquivo(fRetorno)));
                    return Converte.CGuidElement(xRetorno.Element("mov_idStatus"));
                }
                catch (Exception ex)
                {
                    RetNumero = 1;
                    RetTexto = "Erro: " + ex.Message;
                    return null;
                }
            }
            #endregion

            #region RetornarMovimentacoes (byte[] xMov_Filtro)
            /// <summary>
            /// Both date bounds are required and always sent. Every other filter is sent only when
            /// non-null, or, for strings, when Converte.CString gives a non-empty result. Returns
            /// the whole parsed reply, or null after an exception.
            /// </summary>
            public XElement Registro_RetornarMov(string xDominio, DateTime xDInicial, DateTime xDFinal
                , Guid? xIdMov = null
                , int? xTpMov = null
                , int? xNNf = null
                , string xDoc = ""
                , string xNome = ""
                , int? xIndStatus = null
                , int? xSerie = null
                , string xDocEmitente = null
                , int? xIdUsuario = null)
            {
                CyveLix.Retaguarda.Code.wsRetaguarda.serviceRetaguarda ws = new CyveLix.Retaguarda.Code.wsRetaguarda.serviceRetaguarda();
                ws.Timeout = this.timeout;
                ws.Url = this.URL;

                XElement xInt = new XElement("xmlIntegracao");
                xInt.Add(new XElement("Dominio", xDominio));
                if (xIdMov != null)
                    xInt.Add(new XElement("IdMov", xIdMov));
                if (xTpMov != null)
                    xInt.Add(new XElement("TpMov", xTpMov));
                if (xSerie != null)
                    xInt.Add(new XElement("Serie", xSerie));
                if (xNNf != null)
                    xInt.Add(new XElement("NNF", xNNf));
                if (xIndStatus != null)
                    xInt.Add(new XElement("IndStatus", xIndStatus));
                if (xIdUsuario != null)
                    xInt.Add(new XElement("IdUsuario", xIdUsuario));

                if (Converte.CString(xDoc).Length > 0)
                    xInt.Add(new XElement("Doc", xDoc));
                // The name filter goes out under the tag xNome, prefix included.
                if (Converte.CString(xNome).Length > 0)
                    xInt.Add(new XElement("xNome", xNome));
                if (Converte.CString(xDocEmitente).Length > 0)
                    xInt.Add(new XElement("DocEmitente", xDocEmitente));

                // This uses year-first order, unlike the day-first format in
                // RetornarFidelidadePendente. The separators are kept by the invariant culture, as
                // there.
                xInt.Add(new XElement("DInicial", xDInicial.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture)));
                xInt.Add(new XElement("DFinal", xDFinal.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture)));
                
                try
                {
                    int mRetNumero = 0;
                    string mRetTexto = String.Empty;

                    byte[] fArgumentos = Zenlenex_Framework.Util.Zip.ComprimirArquivo(Encoding.UTF8.GetBytes(xInt.ToString(SaveOptions.DisableFormatting)));
                    byte[] fRetorno = ws.retMovimentacoes(fArgumentos
                        , Zenlenex_Framework.Util.clPropriedades.Registro_SenhaWS(xDominio), out mRetNumero, out mRetTexto);

                    RetNumero = mRetNumero;
                    RetTexto = mRetTexto;
                    // A null or malformed reply fails while being decompressed or parsed and ends
                    // in the catch with null.
                    return XElement.Parse(Encoding.UTF8.GetString(Zenlenex_Framework.Util.Zip.DescomprimirArquivo(fRetorno)));
                }
                catch (Exception ex)
                {
                    RetNumero = 1;
                    RetTexto = "Erro: " + ex.Message;
                    return null;
                }
            }
            #endregion          
        }
        #endregion

        #region Impressao Pendencias

        public class Impressao : WsRetaguarda
        {
            #region RetornaImpressao
            /// <summary>
            /// Sends the status of one pending print item. retTexto is added whenever it is not
            /// null, so an empty string still produces an empty retTexto element, unlike the length
            /// checks in Movimentacao. Returns the parsed reply, or null after an exception.
            /// </summary>
            public XElement Registro_RetornaImpressao(string xDominio, int idPendencia, int status, string retTexto)
            {
                CyveLix.Retaguarda.Code.wsRetaguarda.serviceRetaguarda ws = new CyveLix.Retaguarda.Code.wsRetaguarda.serviceRetaguarda();
                ws.Timeout = this.timeout;
                ws.Url = this.URL;

                XElement xInt = new XElement("xmlIntegracao");
                xInt.Add(new XElement("Dominio", xDominio));
                xInt.Add(new XElement("idPendencia", idPendencia));
                xInt.Add(new XElement("status", status));
                if (retTexto != null)
                {
                    xInt.Add(new XElement("retTexto", retTexto));
                }

                try
                {
                    int mRetNumero = 0;
                    string mRetTexto = String.Empty;

                    byte[] fArgumentos = Zenlenex_Framework.Util.Zip.ComprimirArquivo(Encoding.UTF8.GetBytes(xInt.ToString(SaveOptions.DisableFormatting)));
                    byte[] fRetorno = ws.envStatusPendenciaImpressao(fArgumentos
                        , Zenlenex_Framework.Util.clPropriedades.Registro_SenhaWS(xDominio), out mRetNumero, out mRetTexto);

                    RetNumero = mRetNumero;
                    RetTexto = mRetTexto;

                    return XElement.Parse(Encoding.UTF8.GetString(Zenlenex_Framework.Util.Zip.DescomprimirArquivo(fRetorno)));
                }
                catch (Exception ex)
                {
                    RetNumero = 1;
                    RetTexto = "Erro: " + ex.Message;
                }
                // Reached only through the catch, since the try always returns.
                return null;
            }
            #endregion
        }

        #endregion
    }
}
