/*
 * Holds the children of one FileData owner and ties list operations to it: InternalRemove and
 * DestroyData notify the owner with RemoveItem and tear down each entry's subtree through
 * FileData.DestroyData. Adding raises nothing here, because the owner's AddChild raises its own
 * events. Sorting puts directories first and recurses into every entry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace EvvaVo
{
    //====================================================================================
    public class FileDataList : AbstractTypedList<FileData>
    {
        /// <summary>
        /// Null after the default constructor, in which case removal and destruction raise no
        /// events.
        /// </summary>
        protected FileData owner;

        //------------------------------------------------------------------------------------
        public FileDataList()
        {
            owner = null;
        }

        //------------------------------------------------------------------------------------
        public FileDataList(FileData owner)
        {
            this.owner = owner;
        }

        ///------------------------------------------------------------------------------
        public override bool Contains(FileData fd)
        {
            // Matches by directory kind (IsDirectory) and full FileName rather than by reference,
            // so a separate object describing the same path counts as contained. Scans from the
            // end.
            if (this._list == null ||
                this._list.Count <= 0 ||
                fd == null)
            {
                return false;
            }
            int count = this._list.Count;
            while (count > 0)
            {
                count--;
                FileData obj = (FileData)_list[count];
                if (obj.IsDirectory == fd.IsDirectory &&
                    obj.FileName == fd.FileName)
                {
                    return true;
                }
            }
            return false;
        }

        //------------------------------------------------------------------------------------
        protected override void InternalAdd(FileData obj)
        {
        }

        /// <summary>
        /// Attetion: parent has to make the itens!!! 
        /// </summary>
        /// <param name="fileData"></param>
        //------------------------------------------------------------------------------------
        protected override void InternalRemove(FileData fileData)
        {
            if (fileData == null)
            {
                return;
            }
            if (this.owner != null)
            {
                this.owner._Change(FileEventReasons.RemoveItem, fileData);
            }
            // The removed entry is destroyed, which closes its mutex, so AddChild on it fails
            // afterwards.
            fileData.DestroyData();
        }

        //------------------------------------------------------------------------------------
        public override void DestroyData()
        {
            if (this._list == null)
            {
                return;
            }

            // Works back to front. The bounds check stops if the list has shrunk while an earlier
            // entry was being destroyed, and an entry that throws is logged without stopping the
            // rest.
            int count = this._list.Count;
            FileData fileData = null;
            while (count > 0)
            {
                count--;
                try
                {
                    if (count >= this._list.Count)
                    {
                        break;
                    }
                    fileData = (FileData)_list[count];

                    if (fileData == null)
                    {
                        continue;
                    }
                    if (this.owner != null)
                    {
                        this.owner._Change(FileEventReasons.RemoveItem, fileData);
                    }
                    fileData.DestroyData();
                }
                catch (Exception exc)
                {
                    Logger.LogException(exc);
                }

                fileData = null;
            }
            this._list.Clear();
        }

        //------------------------------------------------------------------------------------
        public void SortDirFiles()
        {
            if (_list == null || _list.Count <= 0)
            {
                return;
            }
            if (_list.Count > 1)
            {
                _list.Sort(new FileComparer());
            }

            // Each child sorts its own children, so the whole subtree ends up ordered.
            foreach (FileData item in _list)
            {
                item.Sort();
            }
        }

        //------------------------------------------------------------------------------------
        public class FileComparer : IComparer
        {
            public int Compare(object x, object y)
            {
                FileData fdX = x as FileData;
                FileData fdY = y as FileData;

                // Only the exact Directory type is put first. Entries of equal Type compare by
                // short name ignoring case. Example: directory b comes before file A, and two
                // files of the same Type come out as A then b.
                if (fdX.Type == fdY.Type)
                {
                    return new CaseInsensitiveComparer().Compare(fdX.ShortFileName, fdY.ShortFileName);
                }
                else
                {
                    if (fdX.Type == FileTypes.Directory)
                    {
                        return -1;
                    }
                    else
                    {
                        return 1;
                    }
                }
            }
        }
    }
}
