/*
 * Keeps a list of folders as a chain of dictionaries rather than an array: the root's hzc points
 * to the first folder, and each folder's inr points to the next. The root is fetched from the yaz
 * delegate on each use. Enumeration and GetCount walk the chain. Appending validates the folder,
 * registers it and its descendants with the root's registry, then sorts all folders and relinks
 * the whole chain, so order comes from the sort and not from the order of calls. Only appending is
 * supported: SetElementAt throws, and InsertFolder accepts only the last position.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed partial class FolderList : ListBase<NodeFlattener>, System.Collections.IList, System.Collections.ICollection, System.Collections.IEnumerable, System.Collections.Generic.IList<NodeFlattener>, System.Collections.Generic.ICollection<NodeFlattener>, System.Collections.Generic.IEnumerable<NodeFlattener>
{
      internal FolderList(System.Func<bool, NodeFlattener> a)
      {
            // yaz is called with false when reading, where a null root means an empty list, and
            // with true when appending.
            yaz = a;
      }

      [System.Runtime.CompilerServices.SpecialName]
      internal override ParentedNode GetNativeList()
      {
            
            return null;
      }

      /// <summary>
      /// No count is stored, so every call walks the whole chain.
      /// </summary>
      private protected override int GetCount()
      {
            
            return Enumerable.Count<NodeFlattener>(EnumerateItems());
      }

      private protected override bool IsReadOnlyList()
      {
            
            return false;
      }

      private protected override System.Collections.Generic.IEnumerable<NodeFlattener> EnumerateItems()
      {
            NodeFlattener root = yaz(false);
            if (root == null)
            {
                  yield break;
            }

            var map = PropertyLookup.acds(PropertyAccess.mfh(root), PropertyKey.hzc, true, ValueKind.Dictionary) as ChainedHashMap;
            int version = ymt;
            // Follows inr links until one is missing, and throws if ymt changes between steps.
            while (map != null)
            {
                  if (version != ymt)
                  {
                        throw ExceptionFactory.aksj();
                  }

                  yield return NodeFlattener.afvc(map);
                  map = (ChainedHashMap)PropertyLookup.acds(map, PropertyKey.inr, true, ValueKind.Dictionary);
            }
      }

      private protected override void SetElementAt(int a, NodeFlattener b)
      {
            throw ExceptionFactory.prg();
      }

      private protected override void AppendItem(NodeFlattener a)
      {
            AppendState state = new AppendState();
            state.ybh = a;
            if (state.ybh == null)
            {
                  throw new System.ArgumentNullException(Messages.qrh(-835441285));
            }

            // A folder that already has a registry is refused.
            if (state.ybh.amrv() != null)
            {
                  throw new System.ArgumentException(Messages.qrh(-835441308));
            }

            var root = yaz(true);
            FolderRegistry registry = root.amrv();
            if (registry == null)
            {
                  throw new System.NotSupportedException(Messages.qrh(-835441131));
            }

            // A folder matching an existing folder, or any entry in the root's amrq(), is refused
            // through the same ybj test.
            if (Enumerable.Any<NodeFlattener>(this, new System.Func<NodeFlattener, bool>(state.ybj)))
            {
                  throw new System.ArgumentException(Messages.qrh(-835441041));
            }

            if (Enumerable.Any<PropertyDictionaryReader>(root.amrq(), new System.Func<PropertyDictionaryReader, bool>(state.ybj)))
            {
                  throw new System.ArgumentException(Messages.qrh(-835440952));
            }

            var parent = state.ybh.amrs();
            // The folder is detached from its previous parent's list before it is re-parented to
            // this root.
            parent?.amrr().Remove(state.ybh);
            PropertyAccess.mfh(state.ybh)[PropertyKey.iqh] = PropertyAccess.mfh(root).__nf4d0480e335075e9089aa0a7(true);
            // Each node in the folder's subtree gets a value from registry.amrj().
            foreach (var node in state.ybh.afvc(true))
            {
                  node.afvc(registry.amrj());
            }

            var array = EnumerateItems().Concat(new NodeFlattener[]
            {
                  state.ybh
            }).ToArray<NodeFlattener>();
            // If the registry has entries from amre(), the sort uses them through state.ybj.
            // Otherwise the shared default comparison is used.
            state.ybi = Enumerable.ToArray<TagEntry>(registry.amre());
            if (state.ybi.Length != 0)
            {
                  Array.Sort<NodeFlattener>(array, new System.Comparison<NodeFlattener>(state.ybj));
            }
            else
            {
                  Array.Sort<NodeFlattener>(array, new System.Comparison<NodeFlattener>(FolderComparers.ybk.ybm));
            }

            // Rebuilds every link from the sorted array: the root points to item 0, each item
            // points to the next, and the last item's inr is removed so the walk ends there.
            ChainedHashMap map = PropertyAccess.mfh(array[0]);
            PropertyAccess.mfh(root)[PropertyKey.hzc] = map.__nf4d0480e335075e9089aa0a7(true);
            for (int num = 1; num < array.Length; num++)
            {
                  ChainedHashMap next = PropertyAccess.mfh(array[num]);
                  map[PropertyKey.inr] = next.__nf4d0480e335075e9089aa0a7(true);
                  map = next;
            }

            map.Remove(PropertyKey.inr);
      }

      private protected override void InsertFolder(int a, NodeFlattener b)
      {
            // Any position other than the end throws, because the real position is fixed by the
            // sort in AppendItem.
            if (a != Count)
            {
                  throw ExceptionFactory.prg();
            }

            AppendItem(b);
      }

      private protected override void RemoveFolder(int a)
      {
            var folder = this[a];
            var root = yaz(false);
            FolderRegistry registry = root.amrv();
            if (registry == null)
            {
                  throw new System.NotSupportedException(Messages.qrh(-835441131));
            }

            // The folder's successor is read before any links change. The predecessor, or the root
            // when a is 0, is then linked past the removed folder.
            var next = (ChainedHashMap)PropertyLookup.acds(PropertyAccess.mfh(folder), PropertyKey.inr, true, ValueKind.Dictionary);
            PropertyAccess.mfh(folder).Remove(PropertyKey.iqh);
            if (a == 0)
            {
                  if (next == null)
                  {
                        PropertyAccess.mfh(root).Remove(PropertyKey.hzc);
                  }
                  else
                  {
                        PropertyAccess.mfh(folder).Remove(PropertyKey.inr);
                        PropertyAccess.mfh(root)[PropertyKey.hzc] = next.__nf4d0480e335075e9089aa0a7(true);
                  }
            }
            else
            {
                  var previous = this[a - 1];
                  if (next == null)
                  {
                        PropertyAccess.mfh(previous).Remove(PropertyKey.inr);
                  }
                  else
                  {
                        PropertyAccess.mfh(previous)[PropertyKey.inr] = next.__nf4d0480e335075e9089aa0a7(true);
                  }
            }

            // Each node in the removed subtree has its amrq() cleared, and any number it holds is
            // released back to the registry and set to null.
            foreach (var node in folder.afvc(true))
            {
                  node.amrq().Clear();
                  int? num = node.afvc();
                  if (num.HasValue)
                  {
                        registry.afuf(num.Value);
                        node.afvc(default(int?));
                  }
            }
      }

      /// <summary>
      /// Creates a folder named after the directory and stamped with its UTC creation time, then
      /// appends it before adding file paths. With b true, subdirectories are added recursively to
      /// the new folder's child list.
      /// </summary>
      private NodeFlattener AddDirectory(System.IO.DirectoryInfo a, bool b)
      {
            var folder = NodeFlattener.amrw();
            folder.afvd(a.Name);
            folder.afvc(a.CreationTimeUtc);
            AppendItem(folder);
            var files = a.GetFiles();
            foreach (var fileInfo in files)
            {
                  folder.amrq().mgq(fileInfo.FullName);
            }

            if (!b)
            {
                  return folder;
            }

            var directories = a.GetDirectories();
            foreach (var directoryInfo in directories)
            {
                  folder.amrr().AddDirectory(directoryInfo, b);
            }

            return folder;
      }

      /// <summary>
      /// Null or empty paths and directories that do not exist are rejected. ymt is bumped after
      /// the whole tree is built, so any open enumerator fails on its next step.
      /// </summary>
      public NodeFlattener AddDirectory(string a, bool b)
      {
            if (string.IsNullOrEmpty(a))
            {
                  throw new System.ArgumentNullException(Messages.qrh(-835441246));
            }

            System.IO.DirectoryInfo directoryInfo = new System.IO.DirectoryInfo(a);
            if (!directoryInfo.Exists)
            {
                  throw new System.ArgumentException(Messages.qrh(-835581404) + a + Messages.qrh(-835441233));
            }

            var folder = AddDirectory(directoryInfo, b);
            ymt++;
            
            return folder;
      }

      /// <summary>
      /// The folder's name is the given text exactly, and its timestamp is local DateTime.Now
      /// rather than UTC.
      /// </summary>
      public NodeFlattener AddPath(string a)
      {
            if (string.IsNullOrEmpty(a))
            {
                  throw new System.ArgumentNullException(Messages.qrh(-835441212));
            }

            var folder = NodeFlattener.amrw();
            folder.afvd(a);
            folder.afvc(DateTime.Now);
            AppendItem(folder);
            ymt++;
            
            return folder;
      }

      private sealed partial class AppendState
      {
            public AppendState()
            {
            }
      }

      [System.Serializable]
      private sealed partial class FolderComparers
      {
            static FolderComparers()
            {
                  ybk = new FolderComparers();
            }

            public FolderComparers()
            {
            }
      }
}
