// Asks the service at the URL of the first argument for its status and for the stock of the
// product codes that follow, in the domain "demo".
namespace Exemplo
{
    using System;
    using CyveLix.Retaguarda.Code;

    public static class Program
    {
        public static void Main(string[] args)
        {
            WsRetaguarda.Status mStatus = new WsRetaguarda.Status { URL = args[0] };
            int mCodigo = mStatus.RetStatusServico();
            Console.WriteLine("Status {0}: RetNumero {1}, RetTexto {2}", mCodigo, mStatus.RetNumero, mStatus.RetTexto);

            WsRetaguarda.Produto mProduto = new WsRetaguarda.Produto { URL = args[0] };
            for (int i = 1; i < args.Length; i++)
            {
                System.Xml.Linq.XElement mEstoque = mProduto.Registro_RetornarProdutoEstoque("demo", 0, args[i], 1);
                Console.WriteLine("{0}: RetNumero {1}, RetTexto {2}, {3}", args[i], mProduto.RetNumero, mProduto.RetTexto, mEstoque);
            }
        }
    }
}
