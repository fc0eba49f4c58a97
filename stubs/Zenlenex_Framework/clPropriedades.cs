// Stand-in for the framework's clPropriedades (outside code that can't be had here): the result
// pair and ids that WsRetaguarda inherits, and the service password read from the calling
// program's appSettings.
namespace Zenlenex_Framework.Util
{
    using System;
    using System.Configuration;

    public class clPropriedades
    {
        public int RetNumero { get; set; }
        public string RetTexto { get; set; }
        public int Id_Master { get; set; }
        public int Id_LojaMaster { get; set; }

        /// <summary>
        /// The password registered under appSettings key SenhaWS.&lt;Dominio&gt;; empty when none is.
        /// </summary>
        public static string Registro_SenhaWS(string xDominio)
        {
            // Read from the program's own config file: under Mono, ConfigurationManager.AppSettings
            // turns to the web configuration once a SOAP proxy has run.
            ExeConfigurationFileMap mArquivo = new ExeConfigurationFileMap { ExeConfigFilename = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile };
            KeyValueConfigurationElement mSenha = ConfigurationManager.OpenMappedExeConfiguration(mArquivo, ConfigurationUserLevel.None).AppSettings.Settings["SenhaWS." + xDominio];
            return mSenha == null ? string.Empty : mSenha.Value;
        }

        /// <summary>
        /// The store's password, under appSettings key SenhaWS.&lt;Dominio&gt;.&lt;IdLoja&gt;; empty when none is.
        /// </summary>
        public static string Registro_SenhaWS(string xDominio, int xIdLoja)
        {
            return Registro_SenhaWS(xDominio + "." + xIdLoja);
        }
    }
}
