using System.ComponentModel;

namespace IntegradorBranoNor.Utilitarios.Enums
{
    /// <summary>
    /// Endpoints da API; a descrição de cada um é o caminho relativo ao endereço base.
    /// </summary>
    public enum EEndpoint
    {
        /// <summary>
        /// Geração de link mágico para acesso a relatórios.
        /// </summary>
        [Description("api/embbeding/link-magico")]
        GerarLinkMagico
    }
}
