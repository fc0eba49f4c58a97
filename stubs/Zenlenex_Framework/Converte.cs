// Stand-in for the framework's Converte (outside code that can't be had here): the conversions
// that WsRetaguarda calls.
namespace Zenlenex_Framework.Util
{
    using System;
    using System.Xml.Linq;

    public static class Converte
    {
        /// <summary>The element's Guid; null when the element is missing or empty.</summary>
        public static Guid? CGuidElement(XElement xElemento)
        {
            return xElemento == null || xElemento.Value.Length == 0 ? (Guid?)null : ToGuid(xElemento.Value);
        }

        public static Guid ToGuid(string xValor)
        {
            return Guid.Parse(xValor);
        }

        /// <summary>The element's integer; 0 when the element is missing or empty.</summary>
        public static int CIntElement(XElement xElemento)
        {
            return xElemento == null || xElemento.Value.Length == 0 ? 0 : int.Parse(xElemento.Value);
        }

        /// <summary>The value as text; empty for null.</summary>
        public static string CString(object xValor)
        {
            return Convert.ToString(xValor);
        }
    }
}
