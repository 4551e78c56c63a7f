/*
 * Mirrors a compound-document storage and its whole subtree in memory so it can be written out
 * again. Load opens the named sub-storage under the parent, creates a child XLSFileStorage or
 * XLSFileStream for each listed element, and loads it recursively. Write recreates the sub-storage
 * and writes the children in the order they were loaded. Both methods return 1 on success and -1
 * when the storage cannot be opened or created, and they stop at the first child that returns
 * anything other than 1.
 */
using System.Collections;

namespace cyvera.Core
{
    class XLSFileStorage: XLSFileItem
    {
        ArrayList items;

        public XLSFileStorage(string FName): base(FName)
        {
            items = new ArrayList();
        }

        public override int Load(Storage parent)
        {
            int num;

            Storage storage = parent.OpenStorage(FName);
            if (storage != null)
            {
                XLSFileItem xLSFileItem;
                num = 1;
                cyvera.CompoundDocument.StorageElementInfo[] array = storage.GetList();
                if (array != null)
                {
                    for (int i = 0; i < array.Length; i++)
                    {
                        cyvera.CompoundDocument.StorageElementInfo storageElementInfo = array[i];
                        xLSFileItem = null;
                        // Element type 1 becomes a nested storage and type 2 a stream; other types
                        // are skipped and leave num unchanged.
                        if (storageElementInfo.ElementType == 1)
                        {
                            xLSFileItem = new XLSFileStorage(storageElementInfo.Name);
                        }
                        else if (storageElementInfo.ElementType == 2)
                        {
                            xLSFileItem = new XLSFileStream(storageElementInfo.Name, storageElementInfo.Size);
                        }
                        if (xLSFileItem != null)
                        {
                            // The child is added before loading, so a child whose Load fails still
                            // stays in items.
                            items.Add(xLSFileItem);
                            num = xLSFileItem.Load(storage);
                        }
                        if (num != 1)
                        {
                            break;
                        }
                    }
                }
            }
            else
            {
                num = -1;
            }
            return num;
        }

        public override int Write(Storage parent)
        {
            int result = 1;
            Storage storage = parent.CreateStorage(FName);
            if (storage != null)
            {
                for (int i = 0; i < items.Count; i++)
                {
                    result = ((XLSFileItem)items[i]).Write(storage);
                    if (result != 1)
                    {
                        break;
                    }
                }
                // The created storage is released after the loop, whether or not a child failed.
                storage.Release();
            }
            else
			{
                result = -1;
			}
            return result;
        }
    }
}
