namespace Testes
{
    using System;
    using System.Linq;
    using System.Xml.Linq;
    using CyveLix.Retaguarda.Code;
    using Xunit;

    public class MovimentacaoImpressaoTestes
    {
        /// <summary>
        /// A Mov that Dados.xml is expected to hold; SalvarMovStatus and the IdMov filter must find
        /// it by this Guid.
        /// </summary>
        static readonly Guid IdMov102 = new Guid("8c4e7b21-5f3a-4d09-b2e6-7a1d9c3f5e02");

        [Fact]
        public void Movimentacao_UltimoNNfDoCaixaEZeroSemMovimentacao()
        {
            using (Servico s = new Servico())
            {
                WsRetaguarda.Movimentacao mMov = new WsRetaguarda.Movimentacao { URL = s.URL };
                // NNfMovimentacaoAtual takes the highest NNF among the Mov records that match
                // TpMov, NumCaixa and IdLoja; the test expects 102.
                Assert.Equal(102, mMov.Registro_RetornarNNfUltimaMov("demo", 1, 1, 1));
                // No Mov is expected to match with a 9. DefaultIfEmpty(0) turns the empty set into
                // 0 rather than an error, so RetNumero stays 0.
                Assert.Equal(0, mMov.Registro_RetornarNNfUltimaMov("demo", 1, 9, 1));
                Assert.Equal(0, mMov.RetNumero);
            }
        }

        [Fact]
        public void Movimentacao_StatusSalvoVoltaComoIndStatus()
        {
            using (Servico s = new Servico())
            {
                WsRetaguarda.Movimentacao mMov = new WsRetaguarda.Movimentacao { URL = s.URL, Id_Master = 1, Id_LojaMaster = 1 };
                // SalvarMovStatus adds a Status child to the Mov and copies TpStatus 3 into its
                // IndStatus attribute, which RetornarMov then returns.
                Assert.NotNull(mMov.Registro_SalvarMovStatus("demo", IdMov102, 3, "NF 101"));
                XElement mRetorno = mMov.Registro_RetornarMov("demo", new DateTime(2026, 11, 1), new DateTime(2026, 11, 30), xIdMov: IdMov102);
                Assert.Equal("3", (string)mRetorno.Element("Mov").Attribute("IndStatus"));

                // An unknown IdMov makes Registro throw, so nothing is saved and the reply carries
                // xRetNumero 1.
                Assert.Null(mMov.Registro_SalvarMovStatus("demo", Guid.NewGuid(), 3));
                Assert.Equal(1, mMov.RetNumero);
            }
        }

        [Fact]
        public void Movimentacao_PeriodoEFiltroEstreitamARetornada()
        {
            using (Servico s = new Servico())
            {
                WsRetaguarda.Movimentacao mMov = new WsRetaguarda.Movimentacao { URL = s.URL };
                Func<XElement, string[]> mNNFs = r => r.Elements().Select(m => (string)m.Attribute("NNF")).ToArray();
                // Movimentacoes keeps the Mov records in the period, in document order; the test
                // expects NNF 101 and then 102.
                Assert.Equal(new[] { "101", "102" }, mNNFs(mMov.Registro_RetornarMov("demo", new DateTime(2026, 11, 1), new DateTime(2026, 11, 30))));
                // IdUsuario is one of the filters that Confere applies, compared as text without
                // regard to case; only the record with NNF 102 is expected to carry IdUsuario 2.
                Assert.Equal(new[] { "102" }, mNNFs(mMov.Registro_RetornarMov("demo", new DateTime(2026, 11, 1), new DateTime(2026, 11, 30), xIdUsuario: 2)));
            }
        }

        [Fact]
        public void Impressao_StatusDaPendenciaEPendenciaDesconhecida()
        {
            using (Servico s = new Servico())
            {
                WsRetaguarda.Impressao mImpressao = new WsRetaguarda.Impressao { URL = s.URL };
                // StatusPendenciaImpressao finds the Pendencia by idPendencia, sets its status
                // and, when one is sent, its retTexto, and returns the record.
                XElement mPendencia = mImpressao.Registro_RetornaImpressao("demo", 1, 2, "Impresso");
                Assert.Equal("2", (string)mPendencia.Attribute("status"));
                Assert.Equal("Impresso", (string)mPendencia.Attribute("retTexto"));

                // No Pendencia 99 is expected, so Registro throws and the test expects null.
                Assert.Null(mImpressao.Registro_RetornaImpressao("demo", 99, 2, null));
                Assert.Equal(1, mImpressao.RetNumero);
            }
        }
    }
}
