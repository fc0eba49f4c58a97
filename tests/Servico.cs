namespace Testes
{
    using System;
    using System.Net;
    using System.Net.Sockets;
    using ServiceRetaguarda;

    /// <summary>The stand-in service, fresh from its data file, on a free loopback port.</summary>
    public sealed class Servico : IDisposable
    {
        readonly ServicoRetaguarda servico;
        public readonly string URL;

        public Servico()
        {
            int mPorta = PortaLivre();
            servico = new ServicoRetaguarda(mPorta);
            URL = "http://127.0.0.1:" + mPorta + "/v001/serviceretaguarda.asmx";
        }

        public static int PortaLivre()
        {
            // Port 0 lets the system pick a free port. The listener is then stopped so that
            // ServicoRetaguarda can bind the same port.
            TcpListener mOuvinte = new TcpListener(IPAddress.Loopback, 0);
            mOuvinte.Start();
            int mPorta = ((IPEndPoint)mOuvinte.LocalEndpoint).Port;
            mOuvinte.Stop();
            return mPorta;
        }

        public void Dispose()
        {
            servico.Dispose();
        }
    }
}
