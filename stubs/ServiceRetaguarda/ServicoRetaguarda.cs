// Stand-in for the back-office SOAP service (see Program.cs): the SOAP 1.1 host on HttpListener.
// Requests are answered one at a time, on the operations of Operacoes.
namespace ServiceRetaguarda
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Text;
    using System.Threading;
    using System.Xml.Linq;

    public class ServicoRetaguarda : IDisposable
    {
        static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        readonly HttpListener listener = new HttpListener();
        readonly Operacoes operacoes = new Operacoes(XElement.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Dados.xml")));

        public ServicoRetaguarda(int xPorta)
        {
            listener.Prefixes.Add("http://127.0.0.1:" + xPorta + "/v001/");
            listener.Start();
            new Thread(Atender) { IsBackground = true }.Start();
        }

        void Atender()
        {
            while (true)
            {
                HttpListenerContext mContexto;
                try { mContexto = listener.GetContext(); }
                catch (Exception) { return; }

                XElement mPedido = XElement.Load(mContexto.Request.InputStream).Element(Soap + "Body").Elements().First();
                XElement mEnvelope = new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", Soap)
                    , new XElement(Soap + "Body", operacoes.Executar(mPedido)));
                mContexto.Response.ContentType = "text/xml; charset=utf-8";
                using (StreamWriter mSaida = new StreamWriter(mContexto.Response.OutputStream, new UTF8Encoding(false)))
                    mEnvelope.Save(mSaida);
            }
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
