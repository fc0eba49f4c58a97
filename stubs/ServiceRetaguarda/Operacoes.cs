// Stand-in for the back-office SOAP service (see Program.cs): its operations, on the data of
// Dados.xml, keeping what they save in memory while it runs.
namespace ServiceRetaguarda
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Text;
    using System.Xml.Linq;
    using Zenlenex_Framework.Util;

    public class Operacoes
    {
        readonly XElement dados;
        readonly Dictionary<string, Func<XElement, XElement>> operacoes;
        /// <summary>The operations checked against the store's password; the others use the domain's.</summary>
        static readonly string[] SenhaDaLoja = { "evSalvarPagamentoFinanceiro", "evSalvarPagamentoFinanceiroAgrupado", "evDeletarPagamentoFinanceiro" };

        public Operacoes(XElement xDados)
        {
            dados = xDados;
            operacoes = new Dictionary<string, Func<XElement, XElement>>
            {
                { "retProdutoEstoque", ProdutoEstoque },
                { "evSalvarRevisoesCaixa", SalvarRevisoesCaixa },
                { "evSalvarPagamentoFinanceiro", SalvarPagamento },
                { "evSalvarPagamentoFinanceiroAgrupado", SalvarPagamentoAgrupado },
                { "evDeletarPagamentoFinanceiro", DeletarPagamento },
                { "evProcessarFidelidade", ProcessarFidelidade },
                { "retFidelidadePendente", FidelidadePendente },
                { "retNNfMovimentacaoAtual", NNfMovimentacaoAtual },
                { "evSalvarMovStatus", SalvarMovStatus },
                { "retMovimentacoes", Movimentacoes },
                { "envStatusPendenciaImpressao", StatusPendenciaImpressao },
            };
        }

        /// <summary>
        /// The Response element of the operation that xPedido names: the gzipped reply XML as its
        /// Result, with xRetNumero 0; a wrong password or a missing record gives xRetNumero 1, the
        /// reason in xRetTexto and no Result.
        /// </summary>
        public XElement Executar(XElement xPedido)
        {
            XNamespace ns = xPedido.Name.Namespace;
            string mNome = xPedido.Name.LocalName;
            XElement mResposta = new XElement(ns + (mNome + "Response"));
            if (mNome == "retStatusServico")
            {
                mResposta.Add(new XElement(ns + "retStatusServicoResult", 1));
                return mResposta;
            }

            int mRetNumero = 0;
            string mRetTexto = "OK";
            try
            {
                XElement xInt = XElement.Parse(Encoding.UTF8.GetString(Zip.DescomprimirArquivo(Convert.FromBase64String((string)xPedido.Element(ns + "xArgumentos")))));
                ConferirSenha(mNome, xInt, (string)xPedido.Element(ns + "xSenha"));
                byte[] mRetorno = Zip.ComprimirArquivo(Encoding.UTF8.GetBytes(operacoes[mNome](xInt).ToString(SaveOptions.DisableFormatting)));
                mResposta.Add(new XElement(ns + (mNome + "Result"), Convert.ToBase64String(mRetorno)));
            }
            catch (Exception ex)
            {
                mRetNumero = 1;
                mRetTexto = ex.Message;
            }
            mResposta.Add(new XElement(ns + "xRetNumero", mRetNumero), new XElement(ns + "xRetTexto", mRetTexto));
            return mResposta;
        }

        void ConferirSenha(string xOperacao, XElement xInt, string xSenha)
        {
            XElement mTitular = dados.Elements("Dominio").FirstOrDefault(d => (string)d.Attribute("Nome") == (string)xInt.Element("Dominio"));
            if (mTitular != null && SenhaDaLoja.Contains(xOperacao))
                mTitular = Registro(mTitular.Elements("Loja"), xInt, "IdLoja");
            if (mTitular == null || (string)mTitular.Attribute("Senha") != xSenha)
                throw new Exception("Senha inválida para o domínio " + (string)xInt.Element("Dominio"));
        }

        #region Registros
        static bool Igual(XElement xRegistro, string xCampo, string xValor)
        {
            return string.Equals((string)xRegistro.Attribute(xCampo) ?? (string)xRegistro.Element(xCampo), xValor, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>True when the record has the value of every filter that the request sends.</summary>
        static bool Confere(XElement xRegistro, XElement xInt, params string[] xFiltros)
        {
            return xFiltros.All(f => xInt.Element(f) == null || Igual(xRegistro, f, xInt.Element(f).Value));
        }

        /// <summary>True when xData lies in the DInicial and DFinal that the request sends, read in the client's format.</summary>
        static bool NoPeriodo(DateTime xData, XElement xInt, string xFormato)
        {
            Func<string, DateTime?> mData = n => xInt.Element(n) == null ? (DateTime?)null : DateTime.ParseExact(xInt.Element(n).Value, xFormato, CultureInfo.InvariantCulture);
            return !(xData < mData("DInicial")) && !(xData > mData("DFinal"));
        }

        /// <summary>The record whose keys have the request's values; a missing one is an error.</summary>
        static XElement Registro(IEnumerable<XElement> xRegistros, XElement xInt, params string[] xChaves)
        {
            XElement mRegistro = xRegistros.FirstOrDefault(r => xChaves.All(c => Igual(r, c, (string)xInt.Element(c))));
            if (mRegistro == null)
                throw new Exception("Registro não encontrado: " + string.Join(", ", xChaves.Select(c => c + " " + (string)xInt.Element(c))));
            return mRegistro;
        }

        XElement Registro(string xTipo, XElement xInt, params string[] xChaves)
        {
            return Registro(dados.Elements(xTipo), xInt, xChaves);
        }

        XElement Guardar(XElement xRegistro)
        {
            dados.Add(xRegistro);
            return xRegistro;
        }
        #endregion

        #region Produto e Caixa
        XElement ProdutoEstoque(XElement xInt)
        {
            return new XElement("Retorno", Registro("Produto", xInt, (int)xInt.Element("IdProduto") != 0 ? "IdProduto" : "CodProduto"));
        }

        XElement SalvarRevisoesCaixa(XElement xInt)
        {
            return Guardar(new XElement("RevisaoCaixa", xInt.Element("ChaveCaixa"), xInt.Element("IdRegCadastro"), xInt.Element("IdRegProdutos")));
        }
        #endregion

        #region Financeiro
        XElement SalvarPagamento(XElement xInt)
        {
            return Pagamento(xInt);
        }

        XElement SalvarPagamentoAgrupado(XElement xInt)
        {
            return Pagamento(xInt, new XElement("Valor", xInt.Element("XmlFinanceiro").Descendants("Valor").Sum(v => (decimal)v)));
        }

        /// <summary>Stores the request's elements but Dominio (IdMaster and IdLoja among them) and xMais as a payment under a new IdFinPag; replies with it and its Valor.</summary>
        XElement Pagamento(XElement xInt, XElement xMais = null)
        {
            XElement mPagamento = Guardar(new XElement("Pagamento", new XAttribute("IdFinPag", Guid.NewGuid()), xInt.Elements().Where(e => e.Name != "Dominio"), xMais));
            return new XElement("Retorno", new XElement("idFinPag", (string)mPagamento.Attribute("IdFinPag")), mPagamento.Element("Valor"));
        }

        XElement DeletarPagamento(XElement xInt)
        {
            XElement mPagamento = Registro("Pagamento", xInt, "IdMaster", "IdLoja", "IdFinPag");
            mPagamento.Remove();
            return new XElement("Retorno", new XElement("idFinPag", (string)mPagamento.Attribute("IdFinPag")));
        }
        #endregion

        #region Fidelidade
        XElement ProcessarFidelidade(XElement xInt)
        {
            XElement mVenda = xInt.Element("ArquivoXml").Elements().First();
            XElement mCartao = Registro("Cartao", mVenda, "NumCartao");
            if ((string)mCartao.Attribute("SenhaCartao") != (string)xInt.Element("SenhaCartao"))
                throw new Exception("Senha do cartão inválida");
            return Guardar(new XElement("Pendente", mCartao.Attribute("NumCartao"), mCartao.Attribute("IdCadastro"), mCartao.Attribute("DocCadastro")
                , new XAttribute("Valor", (decimal)mVenda.Element("Valor")), new XAttribute("Data", DateTime.Now)));
        }

        XElement FidelidadePendente(XElement xInt)
        {
            return new XElement("Retorno", dados.Elements("Pendente").Where(p => Confere(p, xInt, "NumCartao", "IdCadastro", "DocCadastro")
                && NoPeriodo((DateTime)p.Attribute("Data"), xInt, "dd/MM/yyyy HH:mm:ss")));
        }
        #endregion

        #region Movimentação e Impressão
        XElement NNfMovimentacaoAtual(XElement xInt)
        {
            return new XElement("Retorno", new XElement("ultNNF", dados.Elements("Mov").Where(m => Confere(m, xInt, "TpMov", "NumCaixa", "IdLoja"))
                .Select(m => (int)m.Attribute("NNF")).DefaultIfEmpty(0).Max()));
        }

        XElement SalvarMovStatus(XElement xInt)
        {
            XElement mMov = Registro("Mov", xInt, "IdMov");
            XElement mStatus = new XElement("Status", new XElement("mov_idStatus", Guid.NewGuid())
                , xInt.Element("TpStatus"), xInt.Element("NRef"), xInt.Element("ArqXml"), xInt.Element("RetNumero"), xInt.Element("RetTexto"));
            mMov.Add(mStatus);
            mMov.SetAttributeValue("IndStatus", (int)xInt.Element("TpStatus"));
            return new XElement("Retorno", mStatus.Element("mov_idStatus"));
        }

        XElement Movimentacoes(XElement xInt)
        {
            return new XElement("Retorno", dados.Elements("Mov").Where(m => Confere(m, xInt, "IdMov", "TpMov", "Serie", "NNF", "IndStatus", "IdUsuario", "Doc", "xNome", "DocEmitente")
                && NoPeriodo((DateTime)m.Attribute("DataMov"), xInt, "yyyy-MM-dd HH:mm:ss")));
        }

        XElement StatusPendenciaImpressao(XElement xInt)
        {
            XElement mPendencia = Registro("Pendencia", xInt, "idPendencia");
            mPendencia.SetAttributeValue("status", (int)xInt.Element("status"));
            if (xInt.Element("retTexto") != null)
                mPendencia.SetAttributeValue("retTexto", xInt.Element("retTexto").Value);
            return mPendencia;
        }
        #endregion
    }
}
