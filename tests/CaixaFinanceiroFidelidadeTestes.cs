namespace Testes
{
    using System;
    using System.Linq;
    using System.Xml.Linq;
    using CyveLix.Retaguarda.Code;
    using Xunit;

    public class CaixaFinanceiroFidelidadeTestes
    {
        [Fact]
        public void Caixa_SalvaRevisao()
        {
            using (Servico s = new Servico())
            {
                WsRetaguarda.Caixa mCaixa = new WsRetaguarda.Caixa { URL = s.URL };
                // SalvarRevisoesCaixa stores what it is sent and looks nothing up, so a new Guid
                // succeeds.
                Assert.True(mCaixa.Registro_SalvarRevisaoCaixa("demo", Guid.NewGuid(), 3, 4));
                Assert.Equal(0, mCaixa.RetNumero);
            }
        }

        [Fact]
        public void Financeiro_PagamentoSalvoDeletadoENaoDeNovo()
        {
            using (Servico s = new Servico())
            {
                // Id_Master and Id_LojaMaster are set once for both calls. The save is expected to
                // store them with the payment as IdMaster and IdLoja, and DeletarPagamento finds
                // it again by IdMaster, IdLoja and IdFinPag.
                WsRetaguarda.Financeiro mFinanceiro = new WsRetaguarda.Financeiro { URL = s.URL, Id_Master = 1, Id_LojaMaster = 1 };
                Guid? mIdFinPag = mFinanceiro.Registro_SalvarPagamento("demo", 5, "NF 101", "Venda", new DateTime(2026, 12, 1), 12.50m, 0m, 0.3m, new XElement("Itens"));
                Assert.NotNull(mIdFinPag);
                Assert.Equal(mIdFinPag, mFinanceiro.Registro_DeletarPagamento("demo", mIdFinPag.Value));
                // The first delete removed the record, so the second finds none. Registro throws,
                // and the reply carries xRetNumero 1.
                Assert.Null(mFinanceiro.Registro_DeletarPagamento("demo", mIdFinPag.Value));
                Assert.Equal(1, mFinanceiro.RetNumero);
            }
        }

        [Fact]
        public void Financeiro_AgrupadoValeOTotalDosItens()
        {
            using (Servico s = new Servico())
            {
                WsRetaguarda.Financeiro mFinanceiro = new WsRetaguarda.Financeiro { URL = s.URL, Id_Master = 1, Id_LojaMaster = 1 };
                // SalvarPagamentoAgrupado sums every Valor under XmlFinanceiro, at any depth:
                // 10.50 + 4.25 = 14.75.
                XElement mItens = new XElement("Itens", new XElement("Item", new XElement("Valor", 10.50m)), new XElement("Item", new XElement("Valor", 4.25m)));
                XElement mRetorno = mFinanceiro.Registro_SalvarPagamentoAgrupado("demo", new DateTime(2026, 12, 1), mItens);
                Assert.Equal(14.75m, (decimal)mRetorno.Element("Valor"));
                // Pagamento replies with idFinPag beside Valor; idFinPag is the new Guid that the
                // payment was stored under.
                Assert.NotNull(Zenlenex_Framework.Util.Converte.CGuidElement(mRetorno.Element("idFinPag")));
            }
        }

        /// <summary>
        /// Builds a sale with the NumCartao and Valor that ProcessarFidelidade reads from the first
        /// element of the request's ArquivoXml.
        /// </summary>
        static XElement Venda(string xNumCartao, decimal xValor)
        {
            return new XElement("Venda", new XElement("NumCartao", xNumCartao), new XElement("Valor", xValor));
        }

        [Fact]
        public void Fidelidade_ProcessaVendaERecusaSenhaDoCartaoErrada()
        {
            using (Servico s = new Servico())
            {
                WsRetaguarda.Fidelidade mFidelidade = new WsRetaguarda.Fidelidade { URL = s.URL };
                // The card's record is expected to hold SenhaCartao 1234 and IdCadastro 10. The
                // stored Pendente copies IdCadastro from the card and takes Valor from the sale.
                XElement mPendente = mFidelidade.Registro_ProcessarFidelidade("demo", Venda("6000000000001", 80m), 1, "1234");
                Assert.Equal("10", (string)mPendente.Attribute("IdCadastro"));
                Assert.Equal(80m, (decimal)mPendente.Attribute("Valor"));

                // This is the same card with another password. ProcessarFidelidade throws before
                // it stores anything, so the test expects null and RetNumero 1.
                Assert.Null(mFidelidade.Registro_ProcessarFidelidade("demo", Venda("6000000000001", 80m), 1, "0000"));
                Assert.Equal(1, mFidelidade.RetNumero);
            }
        }

        [Fact]
        public void Fidelidade_PendentesPorCartaoPorPeriodoETodos()
        {
            using (Servico s = new Servico())
            {
                WsRetaguarda.Fidelidade mFidelidade = new WsRetaguarda.Fidelidade { URL = s.URL };
                // Both Pendente records get Data at the time of the call, and the period checks
                // below rely on that.
                mFidelidade.Registro_ProcessarFidelidade("demo", Venda("6000000000001", 80m), 1, "1234");
                mFidelidade.Registro_ProcessarFidelidade("demo", Venda("6000000000002", 25m), 1, "9876");

                // Only NumCartao is sent, and Confere skips each filter the request lacks, so only
                // card 6000000000002's record, IdCadastro 11, is expected to match.
                XElement mPorCartao = mFidelidade.Registro_RetornarFidelidadePendente("demo", null, null, "6000000000002", null, null);
                Assert.Equal(new[] { "11" }, mPorCartao.Elements().Select(p => (string)p.Attribute("IdCadastro")));
                // Both records' Data lies after a window that ended a day ago, so NoPeriodo
                // excludes them.
                Assert.Empty(mFidelidade.Registro_RetornarFidelidadePendente("demo", null, null, null, DateTime.Now.AddDays(-2), DateTime.Now.AddDays(-1)).Elements());
                // With no end date, NoPeriodo has no upper bound, so both records made within the
                // last hour match.
                Assert.Equal(2, mFidelidade.Registro_RetornarFidelidadePendente("demo", null, null, null, DateTime.Now.AddHours(-1), null).Elements().Count());
                // With no filters and no period, every Pendente is returned. The count of 2
                // expects Dados.xml to hold none of its own.
                Assert.Equal(2, mFidelidade.Registro_RetornarFidelidadePendente("demo", null, null, null, null, null).Elements().Count());
            }
        }
    }
}
