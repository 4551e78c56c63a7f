namespace IntegradorBranoNor.Utilitarios.Enums
{
    /// <summary>
    /// Níveis das falhas registradas em um resultado.
    /// </summary>
    public enum ENivelResultado
    {
        /// <summary>
        /// Ocorrência informativa, como o cancelamento da operação pelo usuário.
        /// </summary>
        Informacao,

        /// <summary>
        /// Erro que impediu a operação.
        /// </summary>
        Erro
    }
}
