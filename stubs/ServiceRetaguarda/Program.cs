// Stand-in for the back-office SOAP service serviceretaguarda.asmx, which can't be had here:
// serves it on http://127.0.0.1:<port>/v001/serviceretaguarda.asmx until stopped.
namespace ServiceRetaguarda
{
    using System;
    using System.Threading;

    public static class Program
    {
        public static void Main(string[] args)
        {
            using (new ServicoRetaguarda(int.Parse(args[0])))
            {
                Console.WriteLine("http://127.0.0.1:" + args[0] + "/v001/serviceretaguarda.asmx");
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
