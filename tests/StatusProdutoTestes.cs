/*
 * Checks WsRetaguarda.Status and WsRetaguarda.Produto: the status call with and without a service
 * listening, stock lookups by id and by code, and a domain whose password is refused.
 */
namespace Testes
{
    using CyveLix.Retaguarda.Code;
    using Xunit;

    public class StatusProdutoTestes
    {
        [Fact]
        public void Status_UmEnquantoOServicoRoda()
        {
            // The default endpoint carries the service and card passwords: never plain HTTP.
            Assert.StartsWith("https://", new WsRetaguarda.Status().URL);
            using (Servico s = new Servico())
            {
                WsRetaguarda.Status mStatus = new WsRetaguarda.Status { URL = s.URL };
                // Executar answers retStatusServico before any password check, with a Result of 1.
                Assert.Equal(1, mStatus.RetStatusServico());
                Assert.Equal(0, mStatus.RetNumero);
            }
        }

        [Fact]
        public void Status_SemServicoRetornaZeroEErro()
        {
            // The port from PortaLivre has just been released and nothing listens on it, so the
            // call fails and the client is expected to report the error rather than throw.
            WsRetaguarda.Status mStatus = new WsRetaguarda.Status { URL = "http://127.0.0.1:" + Servico.PortaLivre() + "/v001/serviceretaguarda.asmx" };
            Assert.Equal(0, mStatus.RetStatusServico());
            Assert.Equal(1, mStatus.RetNumero);
            Assert.StartsWith("Erro: ", mStatus.RetTexto);
        }

        [Fact]
        public void Produto_EstoquePorIdEPorCodigo()
        {
            using (Servico s = new Servico())
            {
                WsRetaguarda.Produto mProduto = new WsRetaguarda.Produto { URL = s.URL };
                // ProdutoEstoque looks up by IdProduto when it is not 0, so the empty code is
                // ignored here; with IdProduto 0, the second call looks up by CodProduto instead.
                Assert.Equal("17.5", (string)mProduto.Registro_RetornarProdutoEstoque("demo", 2, "", 1).Element("Produto").Attribute("Estoque"));
                Assert.Equal("42", (string)mProduto.Registro_RetornarProdutoEstoque("demo", 0, "7891000100103", 1).Element("Produto").Attribute("Estoque"));
                Assert.Equal(0, mProduto.RetNumero);
            }
        }

        [Fact]
        public void Produto_SenhaErradaRecusada()
        {
            using (Servico s = new Servico())
            {
                WsRetaguarda.Produto mProduto = new WsRetaguarda.Produto { URL = s.URL };
                // ConferirSenha is expected to refuse the domain filial, either because Dados.xml
                // holds no such Dominio or because its Senha differs from the one sent.
                Assert.Null(mProduto.Registro_RetornarProdutoEstoque("filial", 1, "", 1));
                Assert.Equal(1, mProduto.RetNumero);
            }
        }
    }
}
