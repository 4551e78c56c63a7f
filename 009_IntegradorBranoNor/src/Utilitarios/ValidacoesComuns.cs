using System;
using System.ComponentModel;
using System.Reflection;

namespace IntegradorBranoNor.Utilitarios
{
    /// <summary>
    /// Validações e utilitários de uso comum.
    /// </summary>
    public static class ValidacoesComuns
    {
        /// <summary>
        /// Obtém o texto do atributo <see cref="DescriptionAttribute"/> de um valor de enumeração.
        /// </summary>
        /// <param name="valor">Valor da enumeração.</param>
        /// <returns>A descrição do valor, ou null quando ele não tem descrição.</returns>
        public static string ObterDescricao(Enum valor)
        {
            return valor.GetType().GetField(valor.ToString())?.GetCustomAttribute<DescriptionAttribute>()?.Description;
        }
    }
}
