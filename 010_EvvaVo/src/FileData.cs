/*
 * Models one entry of a controller file tree as a node that holds its own file attributes
 * (inherited from NcFileInfo), a link to its parent directory and, for directories, a FileDataList
 * of children guarded by a per-node Mutex. Every method that changes something (type, content,
 * size, use counter, adding or removing a child, destroying) goes through _Change. _Change bumps
 * this node's change counter and every ancestor's, then raises ChangeFile on this node only.
 * Lookups walk down the tree by splitting a '/'-separated path, while root and in-use queries walk
 * up or recurse down. DestroyData tears a subtree down and then closes the mutex, after which
 * AddChild refuses new children.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace EvvaVo
{
    public class FileData : NcFileInfo
    {
        /// <summary>
        /// Cached on the first successful read of ShortFileName and only ever set there, so it
        /// keeps the name part FileName had at that moment.
        /// </summary>
        private string _shortFileName;
        /// <summary>
        /// Null for plain files; created by the constructors for directories, lazily by AddChild,
        /// and reset to null by DestroyData.
        /// </summary>
        protected FileDataList _childFileDataList;

        /// <summary>
        /// Mutex für die Liste _childFileDataList
        /// </summary>
        protected Mutex _childDataListMutex;
        /// <summary>
        /// Verzeichnis in dem die Datei sich befindet
        /// </summary>
        protected FileData _parentFileData;

        /// <summary>
        /// wird bei Änderungen inkrementiert
        /// </summary>
        protected int _changes_counter;

        /// <summary>
        /// Raised by _Change on this node only; ancestors see a descendant's change only through
        /// their counters, not through this event.
        /// </summary>
        public event OnChangeFile ChangeFile;

        public string ShortFileName
        {
            get
            {
                if (_shortFileName == null)
                {
                    string dirName, fileName;
                    // When GetNcDirAndFileName returns false nothing is cached and null is
                    // returned, so the split is tried again on the next read.
                    bool err = TextUtilites.GetNcDirAndFileName(this.FileName, out dirName, out fileName);
                    if (err)
                    {
                        _shortFileName = fileName;
                    }
                }
                return _shortFileName;
            }
        }

        //==============================================================================================
        public FileData()
        {
            _changes_counter = 0;
            _shortFileName = null;
            _childFileDataList = null;
            _childDataListMutex = null;
            _parentFileData = null;

            // The default node has no name, parent or child list, only the mutex, which is enough
            // for AddChild to accept children later.
            _childDataListMutex = new Mutex();
        }

        //------------------------------------------------------------------------------------
        public FileData(NcFileInfo fileInfo, FileData parentFileData)
        {
            _parentFileData = parentFileData;
            CopyFrom(fileInfo);
            // Only an exact Directory type gets a child list here; Directory combined with other
            // flags starts without one. The parent link is set before CopyFrom copies the
            // attributes.
            if (this.Type == FileTypes.Directory)
            {
                this._childFileDataList = new FileDataList(this);
            }
            _childDataListMutex = new Mutex();
        }

        //------------------------------------------------------------------------------------
        public FileData(string fileName, FileTypes type, uint sizeInBytes,
            DateTime dtLastDataChange, DateTime dtLastReadAccess, DateTime dtLastStatusChange, int useCounter)
        {
            this.FileName = fileName;
            this.Type = type;
            this.sizeInBytes = sizeInBytes;
            this.DtLastDataChange = dtLastDataChange;
            this.DtLastReadAccess = dtLastReadAccess;
            this.DtLastStatusChange = dtLastStatusChange;
            this.useCounter = useCounter;

            // Unlike the copy constructor, this tests the Directory flag, so a directory with
            // extra flag bits also gets a child list.
            if (this.Type.HasFlag(FileTypes.Directory))
            {
                this._childFileDataList = new FileDataList(this);
            }
            _childDataListMutex = new Mutex();
            // The handle is set to 0 rather than taken from a source.
            this.handle = 0;
        }

        /// <summary>
        /// Die Daten dieser und untergeordneter Objekte werden gelöscht.
        /// </summary>
        //------------------------------------------------------------------------------------
        public virtual void DestroyData()
        {
            // Order matters: children are destroyed while this node's mutex is held, the mutex is
            // released before InternalDestroyData raises Destroy, and only then is it closed and
            // nulled. With the mutex null afterwards, AddChild and RemoveChild return
            // GenericError.
            try
            {
                //------------------------------
                if (this._childDataListMutex != null)
                {
                    this._childDataListMutex.WaitOne();
                }

                //------------------------------
                if (this._childFileDataList != null)
                {
                    this._childFileDataList.DestroyData();
                    this._childFileDataList = null;
                }

                //------------------------------
                if (this._childDataListMutex != null)
                {
                    this._childDataListMutex.ReleaseMutex();
                }

                //------------------------------
                this.InternalDestroyData();

                //------------------------------
                if (this._childDataListMutex != null)
                {
                    this._childDataListMutex.Close();
                    this._childDataListMutex = null;
                }
            }
            catch (Exception exc)
            {
                // On failure the mutex reference is dropped without closing it and the exception
                // is only logged, so callers never see it.
                _childDataListMutex = null;
                Logger.LogException(exc);
            }
        }

        //------------------------------------------------------------------------------------
        public virtual FileData Clone(FileData parent)
        {
            // Each node is copied with the copy constructor and its children are cloned
            // recursively with the clone as their parent, giving a deep copy. Children go straight
            // into the list rather than through AddChild, so cloning raises no events.
            FileData cloneFd = new FileData(this, parent);

            // kopiere auch die Kindlisten
            if (this._childFileDataList != null &&
                this._childFileDataList.Count > 0)
            {
                if (cloneFd._childFileDataList == null)
                {
                    cloneFd._childFileDataList = new FileDataList(cloneFd);
                }
                foreach (FileData fdItem in this._childFileDataList)
                {
                    // If the source type is not exactly Directory, the copy constructor creates
                    // no child list, so it is created above before the children are added.
                    cloneFd._childFileDataList.Add(fdItem.Clone(cloneFd));
                }
            }
            return cloneFd;
        }

        //------------------------------------------------------------------------------------
        public virtual void Sort()
        {
            if (this._childFileDataList != null &&
                this._childFileDataList.Count > 0)
            {
                // SortDirFiles sorts this level and then calls Sort on every child, so the whole
                // subtree ends up ordered.
                this._childFileDataList.SortDirFiles();
            }
        }

        //------------------------------------------------------------------------------------
        public virtual int ChangesCount
        {
            get
            {
                // The counter wraps from Int32.MaxValue to Int32.MinValue, so a change shows as a
                // different value, not always a larger one.
                return this._changes_counter;
            }
        }

        //------------------------------------------------------------------------------------
        protected virtual void InternalDestroyData()
        {
            // Called by DestroyData after the children are gone and before the mutex is closed;
            // the Destroy event also advances every ancestor's counter.
            this._Change(FileEventReasons.Destroy, this);
        }

        //------------------------------------------------------------------------------------
        internal void ChangeChangesCounter()
        {
            // Example: a change on a node two levels below the root increments three counters,
            // once each for the node, its parent and the root. A counter at Int32.MaxValue goes to
            // Int32.MinValue instead of overflowing.
            if (_changes_counter == Int32.MaxValue)
            {
                _changes_counter = Int32.MinValue;
            }
            else
            {
                this._changes_counter++;
            }
            if (_parentFileData != null)
            {
                _parentFileData.ChangeChangesCounter(); // Propagieren
            }
        }

        //------------------------------------------------------------------------------------
        internal void _Change(FileEventReasons reason, FileData fdItem)
        {
            try
            {
                // Counters are bumped before listeners run, so a handler already sees the new
                // ChangesCount. Handler exceptions are logged and swallowed, so a failing listener
                // does not stop the calling setter.
                this.ChangeChangesCounter();

                //------------------------------
                if (this.ChangeFile != null)
                {
                    this.ChangeFile(this, new ChangeFileEventArgs(this, reason, fdItem));
                }
            }
            catch (Exception exc)
            {
                Logger.LogException(exc);
            }
        }

        //------------------------------------------------------------------------------------
        protected virtual void InternalChange(FileEventReasons reason, FileData fdItem)
        {
            // Overridable hook; the base version only forwards to _Change.
            this._Change(reason, fdItem);
        }

        //------------------------------------------------------------------------------------
        public FileData GetRootDirectory()
        {
            FileData fd = this;
            if (_parentFileData != null)
            {
                // Recurses up the parent links; a node without a parent is its own root.
                fd = _parentFileData.GetRootDirectory();
            }
            return fd;
        }

        //------------------------------------------------------------------------------------
        //------------------------------------------------------------------------------------
        #region getter/setter

        //------------------------------------------------------------------------------------
        public FileDataList ChildFileDataList
        {
            get
            {
                return _childFileDataList;
            }
        }

        //------------------------------------------------------------------------------------
        public FileData ParentFileData
        {
            get { return _parentFileData; }
        }

        /// <summary>
        /// Gibt true zurück, wenn es sich um ein Verzeichnis mit Kindern handelt.
        /// </summary>
        //------------------------------------------------------------------------------------
        public bool IsDirectory
        {
            get
            {
                // Both tests are needed: an exact Directory type with no extra flags, and an
                // existing child list. A destroyed directory, whose list is null, therefore
                // reports false.
                if (this.Type != FileTypes.Directory)
                {
                    return false;
                }
                if (this._childFileDataList == null)
                {
                    return false;
                }
                return true;
            }
        }

        //------------------------------------------------------------------------------------
        public virtual void ChangeType(FileTypes newType)
        {
            // Compares the raw value, so setting the same type raises no event; a real change is
            // reported as Access, not Content.
            if (this.file_type == (uint)newType)
            {
                return;
            }
            this.file_type = (uint)newType;
            this._Change(FileEventReasons.Access, this);
        }

        //------------------------------------------------------------------------------------
        public DateTime LastDateTime
        {
            get
            {
                return this.DtLastDataChange;
            }
        }

        //------------------------------------------------------------------------------------
        public virtual void ChangeContent(uint newSize, DateTime newTime)
        {
            // No event when both size and time are unchanged; otherwise both are stored and a
            // single Content event is raised even if only one of them differs.
            if (newSize == this.sizeInBytes &&
                newTime == this.DtLastDataChange)
            {
                return;
            }
            this.DtLastDataChange = newTime;
            this.sizeInBytes = newSize;
            this._Change(FileEventReasons.Content, this);
        }

        //------------------------------------------------------------------------------------
        public bool IsInUse
        {
            get
            {
                // A parentless node is the root and always counts as in use. A directory counts if
                // any descendant is in use or read-only by the rules of ContainsReadOnlyFiles; a
                // plain entry counts only when its use counter is positive.
                if (this._parentFileData == null)
                {
                    return true;
                }
                else if (this.IsDirectory)
                {
                    return (this.ContainsInUseFiles || this.ContainsReadOnlyFiles);
                }
                else
                {
                    return this.useCounter > 0;
                }
            }
        }

        //------------------------------------------------------------------------------------
        public bool ContainsInUseFiles
        {
            get
            {
                // For a non-directory this defers to IsInUse, which for an entry with a parent
                // means useCounter > 0. The two properties call each other, and the recursion ends
                // at leaves.
                if (!this.IsDirectory)
                {
                    return this.IsInUse;
                }
                else
                {
                    // Holds this node's mutex while scanning so that AddChild and RemoveChild on
                    // this node wait; each child's own mutex is taken inside its recursive call.
                    // Every return path releases the mutex.
                    _childDataListMutex.WaitOne();
                    if (this._childFileDataList == null ||
                        this._childFileDataList.GetCount() <= 0)
                    {
                        if (_childDataListMutex != null)
                        {
                            _childDataListMutex.ReleaseMutex();
                        }
                        return false;
                    }
                    foreach (FileData fdItem in this._childFileDataList.Array)
                    {
                        if (fdItem != null)
                        {
                            if (fdItem.ContainsInUseFiles)
                            {
                                // Stops at the first in-use descendant; null slots are skipped.
                                _childDataListMutex.ReleaseMutex();
                                return true;
                            }
                        }
                    }

                    _childDataListMutex.ReleaseMutex();
                }
                return false;
            }
        }

        //------------------------------------------------------------------------------------
        public bool ContainsReadOnlyFiles
        {
            get
            {
                if (!this.IsDirectory)
                {
                    return this.IsInUse;
                }
                else
                {
                    // Locks and releases on every path just like ContainsInUseFiles.
                    _childDataListMutex.WaitOne();
                    if (this._childFileDataList == null ||
                        this._childFileDataList.GetCount() <= 0)
                    {
                        if (_childDataListMutex != null)
                        {
                            _childDataListMutex.ReleaseMutex();
                        }
                        return false;
                    }

                    // Leaves are tested for use count, access flags and, for subdirectories,
                    // recursion. A subdirectory without read-only content does not end the scan,
                    // so siblings after it are still checked.
                    foreach (FileData fdItem in this._childFileDataList.Array)
                    {
                        if (fdItem != null)
                        {
                            //----------------------
                            if (fdItem.UseCounter > 0)
                            {
                                _childDataListMutex.ReleaseMutex();
                                return true;
                            }
                            //----------------------
                            if (fdItem.Type.HasFlag(FileTypes.Directory))
                            {
                                if (fdItem.ContainsReadOnlyFiles)
                                {
                                    _childDataListMutex.ReleaseMutex();
                                    return true;
                                }
                                else
                                {
                                    // The continue skips the access-flag test, so a subdirectory's
                                    // own flags are never judged as read-only.
                                    continue;
                                }
                            }
                            //----------------------
                            if (fdItem.Type.HasFlag(FileTypes.NoAccess) ||
                                fdItem.Type.HasFlag(FileTypes.Protected) ||
                                !(fdItem.Type.HasFlag(FileTypes.ReadAccess)))
                            {
                                _childDataListMutex.ReleaseMutex();
                                return true;
                            }
                            //----------------------
                        }
                    }
                    _childDataListMutex.ReleaseMutex();
                }
                return false;
            }
        }

        //------------------------------------------------------------------------------------
        protected override int IncrementUseCounter()
        {
            // Each call raises one Access event and returns the new count.
            this.useCounter++;
            this._Change(FileEventReasons.Access, this);
            return this.useCounter;
        }

        //------------------------------------------------------------------------------------
        protected override int DecrementUseCounter()
        {
            // The counter is not clamped here; the Access event is raised on every call.
            this.useCounter--;
            this._Change(FileEventReasons.Access, this);
            return this.useCounter;
        }

        //------------------------------------------------------------------------------------
        protected virtual FileData FindChildNcFile(string shortNcFileName, bool isDirectory)
        {
            // Scans only the direct children, in list order, and takes no lock of its own, relying
            // on the lock held by FindNcFile. The first entry whose short name compares equal and
            // whose Directory flag matches isDirectory wins, so a file and a directory with the
            // same name are told apart.
            if (this._childFileDataList == null || this._childFileDataList.GetCount() <= 0)
            {
                return null;
            }
            foreach (FileData fdItem in this._childFileDataList.Array)
            {
                // Children whose ShortFileName cannot be derived stay null and never match.
                if (fdItem.ShortFileName != null && fdItem.ShortFileName.CompareTo(shortNcFileName) == 0)
                {
                    if (isDirectory && fdItem.Type.HasFlag(FileTypes.Directory))
                    {
                        return fdItem;
                    }
                    else if (!isDirectory && !fdItem.Type.HasFlag(FileTypes.Directory))
                    {
                        return fdItem;
                    }
                }
            }
            return null;
        }

        //------------------------------------------------------------------------------------
        public FileData FindNcFile(string fullNcFileName, bool isDirectory)
        {
            if (this.FileName == null)
            {
                return null;
            }
            // A full-name match on this node is returned only when its Directory flag agrees with
            // isDirectory; otherwise the search goes on into the children.
            if (this.FileName.CompareTo(fullNcFileName) == 0)
            {
                if (isDirectory && this.Type.HasFlag(FileTypes.Directory))
                {
                    return this;
                }
                else if (!isDirectory && !this.Type.HasFlag(FileTypes.Directory))
                {
                    return this;
                }
            }
            if (this._childFileDataList == null || this._childFileDataList.GetCount() <= 0)
            {
                return null;
            }
            // Strips this node's path plus one separator. Example: FileName "/NC" and "/NC/a/b"
            // give "a/b". This assumes the argument starts with this node's path; a string no
            // longer than that path gives null.
            if (fullNcFileName.Length <= this.FileName.Length)
            {
                return null;
            }
            // A trailing separator alone, such as the argument being this path plus "/", leaves an
            // empty remainder and gives null.
            string smallPath = fullNcFileName.Remove(0, this.FileName.Length + 1);
            if (string.IsNullOrEmpty(smallPath))
            {
                return null;
            }

            // Every segment but the last must name a directory; the last is matched as a file or a
            // directory according to isDirectory. Example: segments a, b, c means a is found under
            // this node, b under a, and c under b.
            string[] shortNcFileNames = smallPath.Split(new char[] { '/' });
            // Only this node's mutex is held during the walk; the descendants visited are not
            // locked. Each return inside the loop releases it.
            _childDataListMutex.WaitOne();
            int idx = 0;
            int count = shortNcFileNames.Length;
            if (count <= 0)
            {
                return null;
            }
            FileData fd = this;

            while (idx < count)
            {
                FileData searchedfd;
                if (idx == (count - 1))
                {
                    searchedfd = fd.FindChildNcFile(shortNcFileNames[idx], isDirectory);
                    _childDataListMutex.ReleaseMutex();
                    return searchedfd;
                }
                else
                {
                    // A missing intermediate directory ends the search with null.
                    searchedfd = fd.FindChildNcFile(shortNcFileNames[idx], true);
                    if (searchedfd == null)
                    {
                        _childDataListMutex.ReleaseMutex();
                        return null;
                    }
                }
                idx++;
                fd = searchedfd;
            }
            _childDataListMutex.ReleaseMutex();
            return null;
        }

        //------------------------------------------------------------------------------------
        internal virtual void SetUseCounter(int newUseCounter)
        {
            // Raises an Access event only on a real change of the use counter.
            if (this.useCounter == newUseCounter)
            {
                return;
            }
            this.useCounter = newUseCounter;
            this._Change(FileEventReasons.Access, this);
        }

        //------------------------------------------------------------------------------------
        internal virtual void SetSize(uint newSize)
        {
            // Raises a Content event only on a real change of size.
            if (this.sizeInBytes == newSize)
            {
                return;
            }
            this.sizeInBytes = newSize;
            this._Change(FileEventReasons.Content, this);
        }

        //------------------------------------------------------------------------------------
        internal virtual ErrorCodes AddChild(FileData fileData)
        {
            // A null mutex means the node was destroyed, so no child is accepted.
            if (this._childDataListMutex == null)
            {
                return ErrorCodes.GenericError;
            }
            if (this._childFileDataList == null)
            {
                // A plain file node gains a child list on its first child, but IsDirectory stays
                // false unless its type is exactly Directory.
                this._childFileDataList = new FileDataList(this);
            }
            if (this._childFileDataList == null)
            {
                return ErrorCodes.GenericError;
            }
            // The parent link is set before the add and stays set even when Add fails.
            fileData._parentFileData = this;

            this._childDataListMutex.WaitOne();
            // A non-zero result from Add counts as failure; the mutex is released on that path
            // too.
            if (_childFileDataList.Add(fileData) != 0)
            {
                this._childDataListMutex.ReleaseMutex();
                return ErrorCodes.GenericError;
            }

            // Two events follow: AddItem naming the new child, then Content for this node. This
            // node and each ancestor therefore advance their counters by two.
            this.childCount++;
            this._Change(FileEventReasons.AddItem, fileData);
            this._Change(FileEventReasons.Content, this);
            this._childDataListMutex.ReleaseMutex();
            return ErrorCodes.NoError;
        }

        //------------------------------------------------------------------------------------
        internal virtual ErrorCodes RemoveChild(FileData fileData)
        {
            if (fileData == null || this._childFileDataList == null || this._childDataListMutex == null)
            {
                return ErrorCodes.GenericError;
            }
            // The child must be found by its full name from this node, with a matching Directory
            // flag, or nothing is removed.
            if (this.FindNcFile(fileData.FileName, fileData.Type.HasFlag(FileTypes.Directory)) == null)
            {
                return ErrorCodes.GenericError;
            }
            this._childDataListMutex.WaitOne();
            // childCount is not allowed to go below zero.
            if (this.childCount > 0)
            {
                this.childCount--;
            }
            // RemoveItem is raised while the child is still in the list and Content after the
            // removal, so counters rise by two as in AddChild.
            this._Change(FileEventReasons.RemoveItem, fileData);
            this._childFileDataList.Remove(fileData);
            this._Change(FileEventReasons.Content, this);

            this._childDataListMutex.ReleaseMutex();
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Gibt true zurück, wenn es sich um das Verzeichnis cycles handelt.
        /// </summary>
        //------------------------------------------------------------------------------------
        public bool IsCyclesDirectory
        {
            get
            {
                // Requires the exact Directory type and the exact, case-sensitive path /NC/cycles.
                if (this.Type != FileTypes.Directory)
                {
                    return false;
                }
                if (!this.FileName.Equals("/NC/cycles"))
                {
                    return false;
                }
                return true;
            }
        }

        //------------------------------------------------------------------------------------
        public static bool IsEquiv(FileData fd1, FileData fd2)
        {
            // Two nulls are equivalent. object.Equals then gives true for the same reference,
            // false when only one side is null, and otherwise defers to fd1.Equals. Only after
            // that are the stored fields compared one by one.
            if (fd1 == null && fd2 == null)
            {
                return true;
            }
            if (!object.Equals(fd1, fd2))
            {
                return false;
            }

            if (fd1.childCount != fd2.childCount)
            {
                return false;
            }
            if (fd1.handle != fd2.handle)
            {
                return false;
            }
            if (fd1.file_type != fd2.file_type)
            {
                return false;
            }
            if (fd1.useCounter != fd2.useCounter)
            {
                return false;
            }
            if (fd1.sizeInBytes != fd2.sizeInBytes)
            {
                return false;
            }
            if (fd1.udtLastDataChange != fd2.udtLastDataChange)
            {
                return false;
            }
            if (fd1.udtLastReadAccess != fd2.udtLastReadAccess)
            {
                return false;
            }
            if (fd1.udtLastStatusChange != fd2.udtLastStatusChange)
            {
                return false;
            }
            if (TextUtilites.GetUnicodeString(fd1.filename) != TextUtilites.GetUnicodeString(fd2.filename))
            {
                return false;
            }
            return true;
        }

        //------------------------------------------------------------------------------------
        public static bool IsEquiv(FileData fd1, FileData fd2, bool deep)
        {
            // The deep form compares child lists pairwise by index, so it depends on order: the
            // same children in a different order compare unequal. Two missing lists are equal; one
            // missing list is not.
            if (false == FileData.IsEquiv(fd1, fd2))
            {
                return false;
            }
            if (!deep)
            {
                return true;
            }
            if (fd1 == null && fd2 == null)
            {
                return true;
            }
            if (fd1._childFileDataList == null && fd2._childFileDataList == null)
            {
                return true;
            }
            else if (fd1._childFileDataList == null || fd2._childFileDataList == null)
            {
                return false;
            }
            if (fd1._childFileDataList.Count != fd2._childFileDataList.Count)
            {
                return false;
            }
            for (int i = 0; i < fd1._childFileDataList.Count; i++)
            {
                if (false == FileData.IsEquiv(fd1._childFileDataList[i], fd2._childFileDataList[i], true))
                {
                    return false;
                }
            }
            return true;
        }

        public bool IsNcFile(string fullNcFileName, bool isDirectory)
        {
            // Uses the IsDirectory property, so a directory-typed node without a child list, or
            // with extra type flags, matches only when isDirectory is false. The name must be
            // equal exactly.
            if (isDirectory != this.IsDirectory)
            {
                return false;
            }
            if (this.FileName != fullNcFileName)
            {
                return false;
            }
            return true;
        }

        public virtual void RemoveHiddenFiles(NcUserLevel level)
        {
            if (this._childFileDataList == null || this._childFileDataList.Count <= 0)
            {
                return;
            }
            // Walks backwards so that removing entry i does not shift the entries still to be
            // visited. Only direct children are examined; protected entries deeper down are left
            // in place.
            for (int i = this._childFileDataList.Count - 1; i >= 0; i--)
            {
                FileData fd = this._childFileDataList[i];
                if (fd.Type.HasFlag(FileTypes.Protected) || fd.IsCyclesDirectory)
                {
                    // Protected entries and the cycles directory are kept only for levels at or
                    // below MachineDeveloper (the top HMI level) in enum order.
                    if (level > NcUserLevel.MachineDeveloper)
                    {
                        // Each removal goes through RemoveChild and so raises RemoveItem and
                        // Content on this node.
                        this.RemoveChild(fd);
                    }
                }
            }
        }

        #endregion getter/setter
    }
}
