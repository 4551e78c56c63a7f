/*
 * Represents one storage of a compound document as a tree node whose children are further storages
 * or streams. Read opens the named sub-storage, lists its elements, makes a child for each storage
 * or stream, and reads each child recursively from that sub-storage. It stops at the first result
 * that is not ReadOk. Write creates the sub-storage again and writes the children in the order
 * they were read. Both methods release the sub-storage when they are done and return ReadError if
 * it cannot be opened or created.
 */
using System.Collections;

internal class StorageNode : StorageBase
{
    /// <summary>
    /// Serves as the success code for Write as well as Read.
    /// </summary>
    private const int ReadOk = 1;
    private const int ReadError = -1;

    private ArrayList items;

    public override int Read(cyvera.Core.Storage storage)
    {
        int result = ReadOk;
        cyvera.Core.Storage subStorage = storage.OpenStorage(Name);

        if(subStorage != null)
        {
            cyvera.CompoundDocument.StorageElementInfo[] storagesList;
           
            storagesList = subStorage.GetList();
            
            if(storagesList != null)
            {
                for(int i = 0; i < storagesList.Length; i++)
                {
                    cyvera.CompoundDocument.StorageElementInfo item = storagesList[i];
                    StorageBase newChild = null;
                    // Element types other than storage and stream get no child, and result keeps
                    // its previous value.
                    if ( item.ElementType == cyvera.CompoundDocument.StorageType.Storage )
                    {
                        newChild = new StorageNode(item.Name);
                    }
                    else if(item.ElementType == cyvera.CompoundDocument.StorageType.Stream )
                    {
                        newChild = new StreamNode(item.Name, item.Size);
                    }

                    if(newChild != null)
                    {
                        // The child is added before it is read, so a child that fails to read
                        // stays in items.
                        items.Add(newChild);
                        result = newChild.Read(subStorage);
                    }
                    if(result != ReadOk)
                    {
                        break;
                    }
                }
            }
            // Released whether the loop finishes or breaks early.
            subStorage.Release();
        }
        else
        {
            result = ReadError;
        }
        return result;
    }

    public override int Write(cyvera.Core.Storage storage)
    {
        int result = ReadOk;
        // Children are written in items order, which is the order they were listed during Read.
        cyvera.Core.Storage subStorage = storage.CreateStorage(Name);
        if(subStorage != null)
        {
            for(int i = 0; i < items.Count; i++)
            {
                result = ((StorageBase)items[i]).Write(subStorage);
                if(result != ReadOk)
                {
                    break;
                }
            }
            subStorage.Release();
        }
        else
        {
            result = ReadError;
        }
        return result;
    }

	public StorageNode( string name ) : base( name )
	{
        // Read only appends to this list, so reading twice duplicates the children.
        items = new ArrayList();
	}
}
