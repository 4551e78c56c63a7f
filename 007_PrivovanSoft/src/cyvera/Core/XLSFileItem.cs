/*
 * Base for nodes of a compound-document tree, each named by FName, that can load themselves from
 * and write themselves into a parent Storage.
 */
namespace cyvera.Core
{
    abstract class XLSFileItem
    {
        internal string FName;

        public XLSFileItem(string FName)
        {
            this.FName = FName;
        }

        public abstract int Load(Storage storage);
        public abstract int Write(Storage storage);
    }
}
