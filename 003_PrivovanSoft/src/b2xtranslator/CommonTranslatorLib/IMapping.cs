namespace b2xtranslator.CommonTranslatorLib
{
    /// <summary>
    /// A mapping converts one visitable type; Apply receives the instance being visited.
    /// </summary>
    internal interface IMapping<T> where T : IVisitable
    {
        /// <summary>
        /// Apply some visitable to this mapping
        /// </summary>
        /// <param name="visited"></param>
        void Apply(T visited);
    }
}
