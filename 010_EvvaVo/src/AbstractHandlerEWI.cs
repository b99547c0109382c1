/*
 * Keeps the terminal's list of active error, warning and info messages and turns each message into
 * readable text. The kernel's messages come in two ways: LoadNcMessages copies them in bulk, and
 * OnEwiMessage receives them one at a time. In both cases a Set message is added to the list, an
 * incoming Clear removes the matching entry, and Pulse messages go only to the PLC log handler and
 * subscribers. One Mutex guards the shared list, and InitData must run first because every list
 * operation returns early until the list and mutex exist. The rest of the class reads each
 * message's extra byte data, which may be a file position, a request header or startup data, and
 * GetEwiDescription picks a text table by number range and caches the result on the message.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using Microsoft.Win32;
using System.Diagnostics;
using System.Windows.Forms;
using System.IO;

namespace EvvaVo
{
    public partial class AbstractHandlerEWI
    {
        /// <summary>
        /// Server connection used to reach the kernel functions, the file manager, the connection
        /// state and the machine parameters; every method that uses it checks it for null first.
        /// </summary>
        protected AbstractServer server;
        /// <summary>
        /// Takes the server only; the message list and mutex are not created until InitData is
        /// called.
        /// </summary>
        public AbstractHandlerEWI(AbstractServer server)
        {
            this.server = server;
        }

        /// <summary>
        /// Messages that are currently active, kept in arrival order. It stays null before InitData
        /// and after DestroyData, and every reader treats null as "not initialised". Changes made
        /// through OnEwiMessage and LoadNcMessages happen under _mutex.
        /// </summary>
        protected List<AbstractEWI> _activeMessagesList = null;
        /// <summary>
        /// Guards _activeMessagesList between the thread that delivers messages and the threads
        /// that read them. FindEWI does not lock, so callers must already hold this mutex.
        /// </summary>
        protected Mutex _mutex;

        /// <summary>
        /// Raised for each Set, Clear, Pulse or other message that OnEwiMessage handles, while the
        /// mutex is still held. A repeated Set returns before this point and raises nothing.
        /// </summary>
        public event OnEwiEvent EwiMessage;

        /// <summary>
        /// Lets PLC-related Set and Pulse messages have their text updated and logged before they
        /// are stored or passed on.
        /// </summary>
        protected PlcMessagesLogHandler _plclogHandler = new PlcMessagesLogHandler();

        /// <summary>
        /// Must be called before LoadNcMessages, OnEwiMessage or GetActiveMessagesList, because
        /// each of them does nothing or returns null while the list or mutex is null.
        /// </summary>
        public virtual ErrorCodes InitData()
        {
            // Calling this again replaces the list and mutex with new empty ones, so any messages
            // collected before are lost.
            _activeMessagesList = new List<AbstractEWI>();
            if (_activeMessagesList == null)
            {
                return ErrorCodes.GenericError;
            }
            // An unnamed local Mutex is used here; a Mutex is owned by the thread that takes it
            // and can be taken again by that same thread.
            _mutex = new Mutex();
            if (_mutex == null)
            {
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Reverses InitData. After this call OnEwiMessage and GetActiveMessagesList return
        /// straight away, until InitData is called again.
        /// </summary>
        public virtual void DestroyData()
        {
            if (_mutex != null)
            {
                // Closing releases the OS handle. Setting the field to null is what makes later
                // callers see an uninitialised handler.
                _mutex.Close();
                _mutex = null;
            }
            if (_activeMessagesList == null)
            {
                return;
            }
            _activeMessagesList.Clear();
            _activeMessagesList = null;

        }

        /// <summary>
        /// Empties the list but keeps the mutex, so the handler stays ready to take new messages.
        /// It does not take the mutex itself.
        /// </summary>
        public virtual void Clear()
        {
            if (_activeMessagesList == null)
            {
                return;
            }
            _activeMessagesList.Clear();
        }

        /// <summary>
        /// Fills the list from the kernel's message store, for example after a connection is made.
        /// Messages already in the list are kept, and kernel messages that match one of them are
        /// not added twice.
        /// </summary>
        public virtual ErrorCodes LoadNcMessages()
        {
            // Needs the mutex as well, so this returns GenericError when InitData has not run.
            if (server == null || server.NcFunctions == null || _mutex == null)
            {
                return ErrorCodes.GenericError;
            }
            int msg_count = 0;
            ErrorCodes err = ErrorCodes.NoError;
            bool ewiWait = true;
            EwiTypes ewiType = EwiTypes.Info;
            EwiKinds ewiKind = EwiKinds.Clear;
            int ewiNum = 0;
            int ewiChan = 0;
            string ewiStr = string.Empty;
            DateTime dtEWI;
            AbstractEWI ewi = null;
            int msgData = 0;
            EwiExDataKind exDataKind = EwiExDataKind.Null;
            byte[] exData = null;
            uint msgSerial = 0;
            // The count sets how many indexes 0..msg_count-1 are read with GetMessageAt; a count
            // of 0 leaves the list as it was.
            err = server.NcFunctions.GetMaxMessagesCount(out msg_count);
            if (err != ErrorCodes.NoError)
            {
                // A failed count is recorded as an Error/Set message numbered 35 on channel 0, so
                // the failure shows up in the message list. GetEwiDescription_0_99_Global then
                // shows this StringData as the message's text.
                ewiStr = string.Format("Не удалось получить количество сообщений из ядра.");
                ewi = new AbstractEWI(EwiTypes.Error, EwiKinds.Set, 0, 35, ewiStr);
                _activeMessagesList.Add(ewi);
                return err;
            }
            // The mutex is held for the whole loop, so no message from OnEwiMessage can be added
            // in the middle of the bulk load.
            _mutex.WaitOne();
            try
            {
                // If one index fails to read, the others are still read. For example, with
                // msg_count 10 and index 3 failing, message 35 is added with the text "4 of 10"
                // and indexes 4 to 9 are still loaded.
                for (int i = 0; i < msg_count; i++)
                {
                    // All message fields come back as out parameters. If the call fails, only the
                    // substitute message 35 is added for that index.
                    err = server.NcFunctions.GetMessageAt(i, out ewiWait, out ewiType, out ewiKind, out ewiChan, out ewiNum,
                        out ewiStr, out dtEWI, out msgData, out exDataKind, out exData, out msgSerial);
                    if (err != ErrorCodes.NoError)
                    {
                        ewiStr = string.Format("Не удалось загрузить сообщение {0} (всего {1} сообщений) из ядра.", i + 1, msg_count);
                        ewi = new AbstractEWI(EwiTypes.Error, EwiKinds.Set, 0, 35, ewiStr);
                        _activeMessagesList.Add(ewi);
                        continue;
                    }
                    // Messages the kernel flags with ewiWait are skipped and never enter the list.
                    if (ewiWait)
                    {
                        continue;
                    }
                    // The match includes kind, time and number, so the same kernel message read
                    // twice is stored only once.
                    ewi = FindEWI(ewiType, ewiKind, ewiChan, dtEWI, ewiNum);
                    if (ewi == null)
                    {
                        ewi = new AbstractEWI(ewiType, ewiKind, ewiChan, ewiStr, dtEWI, ewiNum, msgData, exDataKind, exData, msgSerial);
                        Trace.WriteLine("GetMessage " + ewiNum.ToString() + ", " + ewiStr.ToString());
                        _activeMessagesList.Add(ewi);
                    }
                }
            }
            catch
            {

            }
            // The mutex is released after the empty catch, so an exception in the loop cannot
            // leave it held. The method returns NoError even when some indexes failed; those
            // failures show up only as messages numbered 35.
            _mutex.ReleaseMutex();
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Returns the first list entry whose type, kind, channel, timestamp and number all match,
        /// or null. It is a linear scan, skips null entries and does not lock.
        /// </summary>
        internal AbstractEWI FindEWI(EwiTypes type, EwiKinds kind, int chanNum, DateTime dtEWI, int ewiNum)
        {
            if (_activeMessagesList == null)
            {
                return null;
            }
            AbstractEWI retEwi = null;
            int numEwi = _activeMessagesList.Count;
            for (int i = 0; i < numEwi; ++i)
            {
                retEwi = _activeMessagesList[i];
                if (retEwi == null)
                {
                    continue;
                }
                // Type, kind and channel are compared first, and timestamp and number only when
                // those match. DateTime.Equals compares ticks, so two messages with the same
                // number but different times are different entries.
                if(retEwi.Type == type && retEwi.Kind == kind && retEwi.ChannelNumber == chanNum)
                {
                    if (retEwi.DateTime.Equals(dtEWI) && retEwi.Number == ewiNum)
                    {
                        return retEwi;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Same as the overload above, but kind is not compared. This lets a Clear message find the
        /// entry that was stored when its Set arrived.
        /// </summary>
        internal AbstractEWI FindEWI(EwiTypes type, int chanNum, DateTime dtEWI, int ewiNum)
        {
            if (_activeMessagesList == null)
            {
                return null;
            }
            AbstractEWI retEwi = null;
            int numEwi = _activeMessagesList.Count;
            for (int i = 0; i < numEwi; ++i)
            {
                retEwi = _activeMessagesList[i];
                if (retEwi == null)
                {
                    continue;
                }
                // Because kind is left out, the first entry with this type, channel, time and
                // number is matched, whatever its kind.
                if (retEwi.Type == type && retEwi.ChannelNumber == chanNum)
                {
                    if (retEwi.DateTime.Equals(dtEWI) && retEwi.Number == ewiNum)
                    {
                        return retEwi;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns a new list of clones, so callers can read or keep it without holding the mutex.
        /// It returns null before InitData. When inverted is true, each clone is put at index 0,
        /// which reverses the order: stored [A, B, C] comes back as [C', B', A'].
        /// </summary>
        public List<AbstractEWI> GetActiveMessagesList(bool inverted = false)
        {
            List<AbstractEWI> ewiList = new List<AbstractEWI> ();
            // Checks that the handler is initialised; the mutex and the list must both exist.
            if (_mutex == null || ewiList == null || _activeMessagesList == null)
            {
                return null;
            }
            AbstractEWI ewi = null;
            AbstractEWI clone_ewi = null;
            _mutex.WaitOne();
            try
            {
                // The count is read once, inside the lock, so the loop works on a list that cannot
                // change while it runs.
                int numEwi = _activeMessagesList.Count;
                for (int i = 0; i < numEwi; ++i)
                {
                    ewi = _activeMessagesList[i];
                    if (ewi == null)
                    {
                        continue;
                    }
                    // Entries that are null, or whose clone is not an AbstractEWI, are left out of
                    // the result.
                    clone_ewi = ewi.Clone() as AbstractEWI;
                    if (clone_ewi != null)
                    {
                        if (inverted)
                        {
                            ewiList.Insert(index: 0, item: clone_ewi);
                        }
                        else
                        {
                            ewiList.Add(clone_ewi);
                        }
                    }
                }
            }
            catch
            {
            }
            // Released after the catch, so the mutex is freed even if a clone throws. In that case
            // the caller gets the clones made up to that point.
            _mutex.ReleaseMutex();
            return ewiList;
        }

        /// <summary>
        /// Entry point for messages pushed one at a time. It takes the mutex, so the list change
        /// and the EwiMessage event happen in one step compared with readers. Exceptions thrown
        /// inside are swallowed. Before InitData the message is dropped.
        /// </summary>
        public void OnEwiMessage(EwiTypes type, EwiKinds kind, int chanNum, int ewiNum, string text, DateTime DateTime,
            int msgData, EwiExDataKind exDataKind, byte[] exData, uint msgCounter)
        {
            if (_mutex == null)
            {
                return;
            }
            // Event handlers run while the mutex is held. Because a Mutex can be taken again by
            // the same thread, a handler that calls GetActiveMessagesList on this thread does not
            // block, but other threads that want the list wait until the handler returns.
            _mutex.WaitOne();
            try
            {
                InternalOnEwiMessage(type, kind, chanNum, ewiNum, text, DateTime, msgData, exDataKind, exData, msgCounter);
            }
            catch
            {
            }
            _mutex.ReleaseMutex();
        }

        /// <summary>
        /// Does the actual work and must be called with _mutex held. It writes a trace line, then
        /// applies the message by kind: Set adds it, Clear removes it, Pulse only updates the PLC
        /// log. Finally it raises EwiMessage. Overrides must keep the mutex rule.
        /// </summary>
        protected virtual void InternalOnEwiMessage(EwiTypes type, EwiKinds kind, int chanNum, int ewiNum, string text, DateTime dateTime,
            int msgData, EwiExDataKind exDataKind, byte[] exData, uint msgCounter)
        {
            if (_activeMessagesList == null)
            {
                return;
            }
            string ewi_log = "OnEwiMessage " + ewiNum.ToString() + ", " + type.ToString() + ", "  + kind.ToString() +
                ", " + text.ToString() + ", " + dateTime.ToString();
            // For Filepos data, the first 4 bytes are the file position and are added to the
            // trace. Arrays shorter than 4 bytes are not read.
            if (exDataKind == EwiExDataKind.Filepos && exData != null && exData.Length >= sizeof(int))
            {
                int filepos = BitConverter.ToInt32(exData, 0);
                ewi_log += ", filepos " + filepos.ToString();
            }

            // A Clear message whose extra data is exactly 64 bytes has a UInt32 Unix time in its
            // last 4 bytes (offset 60). It is added to the trace only when the conversion
            // succeeds.
            if (kind == EwiKinds.Clear && exData != null && exData.Length == 64)
            {
                DateTime dt;
                if (TimeUtilites.UnixTimeToDateTime(BitConverter.ToUInt32(exData, exData.Length - sizeof(UInt32)), out dt))
                {
                    ewi_log += " (cleared ";
                    ewi_log += dt.ToString();
                    ewi_log += ")";
                }
            }
            Trace.WriteLine(ewi_log);
            AbstractEWI ewi = null;
            // Only Set adds to the list and only Clear removes from it; Pulse and any other kind
            // leave the list unchanged.
            switch (kind)
            {
                case EwiKinds.Set:
                    // A Set already in the list (same type, channel, time and number) returns
                    // here, so no second copy is stored and no event is raised again.
                    ewi = FindEWI(type, EwiKinds.Set, chanNum, dateTime, ewiNum);
                    if (ewi != null)
                    {
                        return;
                    }
                    // The message is always stored with kind Set, which is why a later Clear looks
                    // it up with the overload that ignores kind.
                    ewi = new AbstractEWI(type, EwiKinds.Set, chanNum, text, dateTime, ewiNum, msgData, exDataKind, exData, msgCounter);
                    // The PLC log handler may rewrite text. The new text is passed to subscribers
                    // through the event arguments below.
                    _plclogHandler.UpdataEwiDataIfNeed(ewi, out text);
                    if (ewi != null)
                    {
                        _activeMessagesList.Add(ewi);
                    }
                    break;
                case EwiKinds.Clear:
                    // If no stored message matches, the Clear still reaches subscribers through
                    // the event, and the list does not change.
                    ewi = FindEWI(type, chanNum, dateTime, ewiNum);
                    if (ewi != null)
                    {
                        _activeMessagesList.Remove(ewi);
                    }
                    break;
                case EwiKinds.Pulse:
                    // Pulse messages are never stored. The handler may still rewrite their text
                    // before the event is raised.
                    _plclogHandler.UpdataEwiDataIfNeed(ewiNum, text, msgData, out text);
                    break;
                default:
                    break;
            }
            // The event arguments carry the given fields and the text, which may have been
            // rewritten, not the stored AbstractEWI object.
            EwiMessage?.Invoke(this,
                new EwiEventArgs(type, kind, chanNum, ewiNum, text, dateTime, msgData, exDataKind, exData, msgCounter));

        }

        /// <summary>
        /// Returns the parsed lines of an NC program file. If the file manager already has the
        /// file, its LinesList is returned at once. Otherwise the file is registered, this method
        /// waits for it to load, takes a Clone of its lines and removes it again. The method
        /// returns null if there is no server or file manager, if registering fails, if the
        /// connection drops or if an exception is thrown.
        /// </summary>
        public virtual FileLinesList GetLinesList(
            string nc_filename
            )
        {
            if(server == null || server.FileManager == null)
            {
                return null;
            }
            try
            {
                // A file that is already open, for example by another part of the program, is
                // reused and is not removed by this method.
                AbstractProgramFile pf = server.FileManager.FindProgramFile(nc_filename);

                if (pf != null)
                {
                    return pf.LinesList;
                }

                // Registering the file starts the load. The method gives up at once if the add
                // fails or returns no file or no lines.
                if (server.FileManager.AddProgramFile(nc_filename, out pf) != ErrorCodes.NoError || pf == null || pf.LinesList == null)
                {
                    return null;
                }
                // The wait is bounded: the loop sleeps wait_quantum_ms at most
                // maxReadFileAttemptCount times, then carries on with whatever has loaded so far.
                // If the connection leaves Connected, it returns null at once.
                var counter = PcNcConstants.maxReadFileAttemptCount;
                while (!pf.IsLoaded)
                {
                    if (server.ConnectState != ConnectStates.Connected)
                    {
                        return null;
                    }
                    Thread.Sleep(PcNcConstants.wait_quantum_ms);
                    --counter;
                    if (counter <= 0)
                    {
                        break;
                    }
                }
                // The clone is taken before RemoveProgramFile, and the file added here is removed
                // on every path that gets this far.
                FileLinesList ret_flist = null;
                if (pf.LinesList != null)
                {
                    ret_flist = pf.LinesList.Clone();
                }
                server.FileManager.RemoveProgramFile(pf);
                return ret_flist;
            }
            catch(Exception ex)
            {
                Logger.LogException(ex);
            }
            return null;
        }

        /// <summary>
        /// Decodes Filepos extra data. The layout is 7 bytes: an Int32 file position at offset 0, a
        /// byte file index at offset 4, an sbyte stack level at offset 5 and a byte MDI flag at
        /// offset 6. The out values default to -1 and false, and the method returns GenericError
        /// for a null message, for data of any other kind or for data shorter than 7 bytes.
        /// </summary>
        public virtual ErrorCodes GetEwiFileData(
            AbstractEWI ewi,
            out string filename,
            out int fileposition,
            out int stack_level,
            out int file_index,
            out bool is_mdi_string)
        {
            is_mdi_string = false;
            filename = "";
            fileposition = -1;
            stack_level = -1;
            file_index = -1;
            if(ewi == null)
            {
                return ErrorCodes.GenericError;
            }
            int index_counter = 0;
            int pack_size_bytes = 0;
            byte[] ex_data = ewi.EwiExData;
            try
            {
                if (ewi.ExDataKind == EwiExDataKind.Filepos)
                {
                    // 4 + 1 + 1 + 1 = 7 bytes are needed; extra bytes after these are ignored.
                    pack_size_bytes = sizeof(int) + sizeof(byte) + sizeof(sbyte) + sizeof(byte);
                    if (ex_data == null || ex_data.Length < pack_size_bytes)
                    {
                        return ErrorCodes.GenericError;
                    }
                    // BitConverter reads in the machine's byte order, which is little-endian on
                    // the usual platforms.
                    fileposition = BitConverter.ToInt32(ex_data, index_counter);
                    index_counter += sizeof(Int32);
                    file_index = (int)ex_data[index_counter];
                    index_counter += sizeof(byte);
                    // The byte is read as signed, so 0xFF gives a stack level of -1 and not 255.
                    stack_level = (int)((sbyte)ex_data[index_counter]);
                    index_counter += sizeof(sbyte);
                    // Any non-zero flag byte means the position is in an MDI string and not in a
                    // program file.
                    if (ex_data[index_counter] == 0)
                    {
                        is_mdi_string = false;
                    }
                    else
                    {
                        is_mdi_string = true;
                    }
                    index_counter += sizeof(byte);
                    // Whether the position is in a file or an MDI string, the name or the text
                    // comes from the message's StringData.
                    filename = ewi.StringData;
                }
                else
                {
                    return ErrorCodes.GenericError;
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }
        /// <summary>
        /// Turns a Filepos message into a line number, the column within that line and the line's
        /// text, by loading the file through GetLinesList. Most cases where the lines cannot be
        /// found still return NoError and leave line_index 0 and line_text empty. An error is
        /// returned only when GetEwiFileData fails or an exception is thrown.
        /// </summary>
        public virtual ErrorCodes GetEwiFileDataEx(
            AbstractEWI ewi,
            out string filename,
            out int line_index,
            out string line_text,
            out int linepos,
            out int fileposition,
            out bool is_mdi_string)
        {
            int stack_level = -1;
            int file_index = -1;

            fileposition = -1;
            line_text = "";
            line_index = 0;
            linepos = 0;
            filename = "";
            FileLineData fline = null;
            FileLinesList flist = null;
            is_mdi_string = false;
            try
            {
                ErrorCodes err = GetEwiFileData(ewi, out filename, out fileposition,
                out stack_level,
                out file_index, out is_mdi_string);
                if (err != ErrorCodes.NoError)
                {
                    return err;
                }
                // For an MDI string there is no file to load, so only the string and the raw
                // position are returned.
                if (is_mdi_string)
                {
                    filename = ewi.StringData;
                    return ErrorCodes.NoError;
                }
                // This can block while the file loads, as GetLinesList waits for it.
                flist = GetLinesList(ewi.StringData);
                if (flist == null)
                {
                    return ErrorCodes.NoError;
                }
                // A negative index is returned to the caller as it is, and AddFileposDescription
                // then leaves the line number out.
                line_index = flist.GetLineIndexForPosition(
                    fileposition);
                if (line_index < 0)
                {
                    return ErrorCodes.NoError;
                }
                fline = flist.GetAt(line_index);
                if (fline == null)
                {
                    return ErrorCodes.NoError;
                }
                // The column is counted from the start of the line: a position of 120 in a line
                // that starts at 100 gives linepos 20.
                linepos = fileposition - fline.StartPosition;
                line_text = fline.Line;
                line_text = line_text.TrimEnd();
                return ErrorCodes.NoError;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
        }

        /// <summary>
        /// Puts a file-and-line note in front of description. For a file, the note gives the name,
        /// a 1-based line number when line_index &gt;= 0, and the trimmed line text. For an MDI
        /// string it gives only that string. If decoding fails, description is left unchanged, and
        /// exceptions are logged without being passed on.
        /// </summary>
        public virtual void AddFileposDescription(
            AbstractEWI ewi,
            ref string description
            )
        {
            string s = "";
            int line_index = 0;
            string linestr = "";
            int linepos = 0;
            int filepos = 0;
            string fname = "";
            bool is_mdi_string = false;
            try
            {
                ErrorCodes err = GetEwiFileDataEx(ewi, out fname, out line_index, out linestr, out linepos, out filepos, out is_mdi_string);
                if (err != ErrorCodes.NoError)
                {
                    return;
                }
                // The two cases begin with different words: the MDI case with the word for
                // "string", the file case with the word for "file".
                if(is_mdi_string)
                {
                    s = "Строка " + fname;
                    s += ". ";
                }
                else
                {
                    s = "Файл " + fname;
                    if (line_index >= 0)
                    {
                        s = s + ", строка " + (line_index + 1).ToString();
                    }
                    if (!string.IsNullOrEmpty(linestr))
                    {
                        s = s + ": " + linestr;
                    }
                    s += ". ";
                }
                description = s + description;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
        }

        /// <summary>
        /// Formats Request extra data as "; "-separated numbers: the header type, then the fields
        /// that depend on the type, then the header kind. For a Channel request it gives
        /// "&lt;type&gt;; &lt;request&gt;; &lt;channel&gt;; &lt;kind&gt;". It returns GenericError
        /// for a missing, empty or non-Request payload.
        /// </summary>
        public virtual ErrorCodes GetEwiRequestDataEx(
            AbstractEWI ewi,
            out string text
            )
        {
            text = "";
            if(ewi == null || ewi.EwiExData == null || ewi.EwiExData.Length == 0 || ewi.ExDataKind != EwiExDataKind.Request)
            {
                return ErrorCodes.GenericError;
            }
            ErrorCodes err = ErrorCodes.NoError;
            // ReadFromBuffer moves index_counter past the header, so the fields for each type are
            // read from the first byte after it.
            NcRequest_Header_t rheader = new NcRequest_Header_t();
            int index_counter = 0;
            try
            {
                // If the header cannot be read, its error code is returned and text stays empty.
                err = rheader.ReadFromBuffer(ewi.EwiExData, ref index_counter);
                if (err != ErrorCodes.NoError)
                {
                    return err;
                }
                // Enum values are written as raw numbers, not names, so the output shows the
                // underlying codes.
                text += ((byte)rheader.Type).ToString();
                switch (rheader.Type)
                {
                    case NcObjectType.Server:
                        // For Server and File requests one 16-bit value is read and index_counter
                        // does not need to move, because nothing else is read after it.
                        NcServerRequestType server_rtype = (NcServerRequestType)BitConverter.ToUInt16(ewi.EwiExData, index_counter);
                        text += "; " + ((ushort)server_rtype).ToString();
                        break;
                    case NcObjectType.Channel:
                        // Channel and Axis requests have a 16-bit request type followed by a
                        // 32-bit number at the next offset.
                        NcChannelRequestType channel_rtype = (NcChannelRequestType)BitConverter.ToInt16(ewi.EwiExData, index_counter);
                        index_counter += sizeof(Int16);
                        Int32 chan_num = BitConverter.ToInt32(ewi.EwiExData, index_counter);
                        text += "; " + ((ushort)channel_rtype).ToString();
                        text += "; " + chan_num.ToString();
                        break;
                    case NcObjectType.Axis:
                        NcAxisRequestType axis_rtype = (NcAxisRequestType)BitConverter.ToUInt16(ewi.EwiExData, index_counter);
                        index_counter += sizeof(Int16);
                        Int32 ax_num = BitConverter.ToInt32(ewi.EwiExData, index_counter);
                        text += "; " + ((ushort)axis_rtype).ToString();
                        text += "; " + ax_num.ToString();
                        break;
                    case NcObjectType.File:
                        NcFileRequestType file_rtype = (NcFileRequestType)BitConverter.ToUInt16(ewi.EwiExData, index_counter);
                        text += "; " + ((ushort)file_rtype).ToString();
                        break;
                    case NcObjectType.PLC:
                        // For PLC requests, four 32-bit fields are read one after another: device
                        // type, data kind, data type and register address.
                        PlcDeviceTypes deviceType = (PlcDeviceTypes)BitConverter.ToUInt32(ewi.EwiExData, index_counter);
                        text += "; " + ((uint)deviceType).ToString();
                        index_counter += sizeof(UInt32);
                        PlcDataKinds dataKind = (PlcDataKinds)BitConverter.ToUInt32(ewi.EwiExData, index_counter);
                        text += "; " + ((uint)dataKind).ToString();
                        index_counter += sizeof(UInt32);
                        PlcDataTypes dataType = (PlcDataTypes)BitConverter.ToUInt32(ewi.EwiExData, index_counter);
                        text += "; " + ((uint)dataType).ToString();
                        index_counter += sizeof(UInt32);
                        uint regAddr = (uint)BitConverter.ToUInt32(ewi.EwiExData, index_counter);
                        text += "; " + regAddr.ToString();
                        break;
                    case NcObjectType.Xdata:
                        text += "; ";
                        break;
                    case NcObjectType.Driver:
                        NcDriverRequestType driver_rtype = (NcDriverRequestType)BitConverter.ToUInt16(ewi.EwiExData, index_counter);
                        text += "; " + ((ushort)driver_rtype).ToString();
                        index_counter += sizeof(Int16);
                        NcDriverType driver_type = (NcDriverType)BitConverter.ToUInt16(ewi.EwiExData, index_counter);
                        text += "; " + ((ushort)driver_type).ToString();
                        break;
                    default:
                        text += "; ";
                        break;
                }
                // A payload too short for the fields of its type makes BitConverter throw. The
                // catch then returns ExceptionError with text only partly built.
                text += "; " + ((byte)rheader.Kind).ToString();
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.ExceptionError;
            }
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Decodes Startup extra data, which is 8 bytes: a UInt32 drive number at offset 0 and an
        /// Int32 error position at offset 4. The filename is filled only when the drive number is
        /// 1-based and within the configured drives. If the kind is wrong or the data is shorter
        /// than 8 bytes, it returns GenericError.
        /// </summary>
        public virtual ErrorCodes GetEwiStatupDataEx(
            AbstractEWI ewi,
            out uint drive_number,
            out int err_pos,
            out string filename)
        {
            drive_number = 0;
            err_pos = -1;
            filename = "";
            if (ewi == null || ewi.EwiExData == null || ewi.EwiExData.Length == 0 || ewi.ExDataKind != EwiExDataKind.Startup)
            {
                return ErrorCodes.GenericError;
            }
            int index_counter = 0;
            // 4 + 4 = 8 bytes; shorter data is rejected before anything is read.
            int pack_size_bytes = sizeof(UInt32) + sizeof(Int32);
            byte[] ex_data = ewi.EwiExData;
            if (ewi.EwiExData.Length < pack_size_bytes)
            {
                return ErrorCodes.GenericError;
            }
            try
            {
                drive_number = BitConverter.ToUInt32(ex_data, index_counter);
                index_counter += sizeof(UInt32);
                err_pos = BitConverter.ToInt32(ex_data, index_counter);
                index_counter += sizeof(Int32);
                // Drive numbers start at 1, so drive 3 maps to Drives[2] and needs Count >= 3.
                // Drive 0 or a number beyond the list leaves filename empty and still returns
                // NoError.
                if(server != null && drive_number > 0 && server.MachParams != null && server.MachParams.DataHolder != null && server.MachParams.DataHolder.Drives != null &&
                    server.MachParams.DataHolder.Drives.Count >= drive_number)
                {
                    filename = server.MachParams.DataHolder.Drives[(int)drive_number-1].StartupFilename;
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Adds the drive number to the end of description, followed by the startup filename and
        /// the error position when they are present. It adds nothing if decoding fails or the drive
        /// number is 0.
        /// </summary>
        public virtual void AddStartupDescription(
            AbstractEWI ewi,
            ref string description
            )
        {
            string s = "";
            uint drv_number = 0;
            int err_pos = -1;
            string filename = "";
            try
            {
                ErrorCodes err = GetEwiStatupDataEx(ewi, out drv_number,
                        out err_pos,
                        out filename);
                if (err != ErrorCodes.NoError)
                {
                    return;
                }
                // For drive 2, file F and position 17, the result is description + ", drive № 2,
                // file F, position 17". A negative position is left out.
                if (drv_number > 0)
                {
                    s = ", привод № " + drv_number.ToString();
                    if (!string.IsNullOrEmpty(filename))
                    {
                        s = s + ", файл " + filename;
                    }
                    if (err_pos >= 0)
                    {
                        s = s + ", позиция " + err_pos.ToString();
                    }
                }
                // Added after the description, unlike AddFileposDescription, which puts its note
                // in front.
                description = description + s;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
        }

        /// <summary>
        /// Maps a 0-based index to an axis name: the IpdAxisNum name for value ipdIndex + 1, or
        /// just that number as text when the enum has no such value. For example, index 2 looks up
        /// value 3. chanNum is only checked to be positive.
        /// </summary>
        public virtual bool GetProgAxName(
            int ipdIndex,
            int chanNum,
            out string ax_name)
        {
            ax_name = "";
            // A negative index or a channel number of 0 or less gives false and an empty name.
            if (ipdIndex < 0 || chanNum <= 0)
            {
                return false;
            }
            IpdAxisNum axNum = IpdAxisNum.NULL;
            try
            {
                // The cast to byte keeps only the low 8 bits of ipdIndex + 1, so the lookup is
                // made with that byte value.
                if (Enum.IsDefined(typeof(IpdAxisNum), (IpdAxisNum)(byte)(ipdIndex + 1)) == false)
                {
                    ax_name = (ipdIndex + 1).ToString();
                    return true;
                }
                axNum = (IpdAxisNum)(byte)(ipdIndex + 1);
                ax_name = axNum.ToString();
                return true;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return false;
            }
        }

        /// <summary>
        /// Gives the short text, the longer description and the hint flags for a message. A cached
        /// result is returned when there is one. Otherwise the message number picks a
        /// range-specific table, and a result with NoError is cached on the message so the lookup
        /// runs only once.
        /// </summary>
        public virtual ErrorCodes GetEwiDescription(
            AbstractEWI ewi,
            out string text,
            out string description,
            out ErrorHint hint
            )
        {
            description = "";
            text = "";
            hint = ErrorHint.NoActions;
            ErrorCodes err = ErrorCodes.NoError;
            if (ewi == null)
            {
                text = "Невозможно получить описание объекта.";
                return ErrorCodes.GenericError;
            }

            // Cached results skip all the lookups below, so the tables are read only the first
            // time for each message object.
            if(ewi.Cached)
            {
                text = ewi.Text;
                description = ewi.Description;
                hint = ewi.Hint;
                return ErrorCodes.NoError;
            }

            // The range checks are separate if statements, not else-if, so a later matching block
            // replaces the outputs of an earlier one. A number in none of the ranges, for example
            // 950 or a negative number, keeps the empty text, the NoActions hint and NoError.
            if (ewi.Number >= 0 && ewi.Number <= 99)
            {
                err = GetEwiDescription_0_99_Global(
                    ewi, out text, out description, out hint
                    );
            }

            if (ewi.Number >= 100 && ewi.Number <= 299)
            {
                err = GetEwiDescription_100_299_KernelDriveController(
                    ewi, out text, out description, out hint
                    );
            }

            if (ewi.Number >= 300 && ewi.Number <= 499)
            {
                err = GetEwiDescription_300_499_KernelInterpolator(
                    ewi, out text, out description, out hint
                    );
            }

            if (ewi.Number >= 500 && ewi.Number <= 799)
            {
                err = GetEwiDescription_500_799_KernelInterpretator(
                    ewi, out text, out description, out hint
                    );
            }

            if (ewi.Number >= 800 && ewi.Number <= 899)
            {
                err = GetEwiDescription_800_999_KernelPlc(
                    ewi, out text, out description, out hint
                    );
            }

            if (ewi.Number >= 1300 && ewi.Number <= 1499)
            {
                err = GetEwiDescription_1300_1499_KernelPortManager(
                    ewi, out text, out description, out hint
                    );
            }

            if (ewi.Number >= 1700 && ewi.Number <= 2099)
            {
                err = GetEwiDescription_1700_2099_NC(
                    ewi, out text, out description, out hint
                    );
            }

            if (ewi.Number >= 2100 && ewi.Number <= 2299)
            {
                err = GetEwiDescription_2100_2299_Preprocessor(
                    ewi, out text, out description, out hint
                    );
            }

            if (ewi.Number >= 2300 && ewi.Number <= 2399)
            {
                err = GetEwiDescription_2300_2399_DrvWrappers(
                    ewi, out text, out description, out hint
                    );
            }

            if (ewi.Number >= 2400 && ewi.Number <= 2499)
            {
                err = GetEwiDescription_2400_2499_KernelTools(
                    ewi, out text, out description, out hint
                    );
            }

            if (ewi.Number >= 2500 && ewi.Number <= 2599)
            {
                err = GetEwiDescription_2500_2599_KernelUtilites(
                    ewi, out text, out description, out hint
                    );
            }


            // Any number above 2699 gets StringData as its text and GenericError, so it is not
            // cached, unless the check below replaces it.
            if(ewi.Number > 2699)
            {
                text = ewi.StringData;
                description = "Нет описания.";
                hint = ErrorHint.SendMsg;
                err = ErrorCodes.GenericError;
            }

            // Numbers of 100000 and above first pass the > 2699 block and are then overwritten
            // here, so for 100500 the internal-errors table decides the result.
            if (ewi.Number >= 100000)
            {
                err = GetEwiDescription_100000_InternalErrors(
                    ewi, out text, out description, out hint
                    );
            }

            // Only successful lookups are cached; messages that get GenericError are looked up
            // again on each call.
            if (err == ErrorCodes.NoError)
            {
                ewi.CacheDescription(text, description, hint);
            }
            return err;
        }

        /// <summary>
        /// Table for global messages 0 to 99. The text starts as StringData and each known number
        /// replaces it with fixed Russian text, a description and hint flags combined with bitwise
        /// OR. An unknown number gets a generic "Error № N" text and GenericError.
        /// </summary>
        public virtual ErrorCodes GetEwiDescription_0_99_Global(
            AbstractEWI ewi, out string text, out string description, out ErrorHint hint
            )
        {
            description = "";
            // StringData is set before the switch, so each case starts from it; only case 35 keeps
            // it as the final text.
            text = ewi.StringData;
            hint = ErrorHint.NoActions;
            switch (ewi.Number)
            {
                case 1:
                    text = "Не совпадает основная версия ядра.";
                    description = "Версия ядра значительно отличается от той, с которой может работать этот терминал. Необходимо заменить ПО терминала.";
                    hint = ErrorHint.SendMsg | ErrorHint.KernRst;
                    break;
                case 2:
                    text = "Не совпадают версии ядра и терминала.";
                    description = "Версия ядра отличается от той, с которой полноценно может работать этот терминал. Рекомендуется заменить ПО терминала.";
                    hint = ErrorHint.SendMsg | ErrorHint.KernRst;
                    break;
                case 3:
                    text = "Структуры машинных параметров ядра и терминала несовместимы. Работа невозможна.";
                    description = "Структуры машинных параметров ядра и терминала несовместимы. Работа невозможна. Необходимо заменить ПО терминала.";
                    hint = ErrorHint.SendMsg | ErrorHint.SyncKernFw;
                    break;
                case 4:
                    text = "Ошибка получения количества каналов ядра.";
                    description = "Не удалось получить количество каналов ядра. Работа системы невозможна.";
                    hint = ErrorHint.SendMsg | ErrorHint.KernRst;
                    break;
                case 5:
                    text = "Нет каналов.";
                    description = "Ядру не удалось создать каналы. Работа системы невозможна.";
                    hint = ErrorHint.SendMsg | ErrorHint.FreeMem | ErrorHint.KernRst;
                    break;
                case 6:
                    text = "Ошибка получения количества осей ядра.";
                    description = "Не удалось получить количество осей ядра. Работа системы невозможна.";
                    hint = ErrorHint.SendMsg | ErrorHint.KernRst;
                    break;
                case 7:
                    text = "Нет осей.";
                    description = "Ядру не удалось создать объекты осей. Работа системы невозможна.";
                    hint = ErrorHint.SendMsg | ErrorHint.FreeMem | ErrorHint.KernRst;
                    break;
                case 8:
                    text = "Повреждена файловая система.";
                    // Case 8 adds Data (a file index) and StringData (a directory) to the
                    // description; cases 10, 11 and 27 use Data in the text in the same way, and
                    // case 26 uses the channel number.
                    description = "Не удалось получить информацию о файле с индексом " + ewi.Data.ToString() + " директории " + ewi.StringData + ".";
                    hint = ErrorHint.SendMsg | ErrorHint.KernRst;
                    break;
                case 9:
                    text = "Ошибки при инициализации канала.";
                    description = "При подключении ядра были ошибки взаимодействия с каналом. Некоторые функции канала будут недоступны. Обычно это случается при связи разных версий ядра и терминала.";
                    hint = ErrorHint.SendMsg | ErrorHint.CorrMp | ErrorHint.KernRst;
                    break;
                case 10:
                    text = "Ошибки при инициализации оси с индексом " + ewi.Data.ToString() + ".";
                    description = "При подключении ядра были ошибки взаимодействия с осью. Некоторые функции оси будут недоступны. Обычно это случается при связи разных версий ядра и терминала.";
                    hint = ErrorHint.SendMsg | ErrorHint.CorrMp | ErrorHint.KernRst;
                    break;
                case 11:
                    text = "Ошибки при переподчинении оси с индексом " + ewi.Data.ToString() + ".";
                    description = "При подключении ядра были ошибки взаимодействия с осью. Некоторые функции оси будут недоступны. Обычно это случается при связи разных версий ядра и терминала.";
                    hint = ErrorHint.SendMsg | ErrorHint.CorrMp | ErrorHint.KernRst;
                    break;
                case 13:
                    text = "Ошибка при выполнении операции с регистрами ПЛК.";
                    description = "Ошибка при выполнении операции с регистрами ПЛК (при работе с панелью РОБОКОН).";
                    hint = ErrorHint.SendMsg | ErrorHint.CorrMp | ErrorHint.CorrPlc;
                    break;
                case 20:
                    text = "Не удалось получить номер текущей версии ядра.";
                    description = "Версия ядра отличается от той, с которой полноценно может работать этот терминал. Необходимо заменить ПО терминала и (или) ядра.";
                    hint = ErrorHint.KernRst | ErrorHint.SyncKernFw;
                    break;
                case 21:
                    text = "Не удалось получить время пуска ядра.";
                    description = "Версия ядра отличается от той, с которой полноценно может работать этот терминал. Необходимо заменить ПО терминала и (или) ядра.";
                    hint = ErrorHint.KernRst | ErrorHint.SyncKernFw;
                    break;
                case 22:
                    text = "Не удалось загрузить таблицу инструментов ядра.";
                    description = "Версия ядра отличается от той, с которой полноценно может работать этот терминал. Необходимо заменить ПО терминала и (или) ядра.";
                    hint = ErrorHint.KernRst | ErrorHint.SyncKernFw;
                    break;
                case 23:
                    text = "Не удалось загрузить данные контейнеров инструментов ядра.";
                    description = "Версия ядра отличается от той, с которой полноценно может работать этот терминал. Необходимо заменить ПО терминала и (или) ядра.";
                    hint = ErrorHint.KernRst | ErrorHint.SyncKernFw;
                    break;
                case 24:
                    text = "Не удалось загрузить машинные параметры ядра.";
                    description = "Версия ядра отличается от той, с которой полноценно может работать этот терминал. Необходимо заменить ПО терминала и (или) ядра.";
                    hint = ErrorHint.KernRst | ErrorHint.SyncKernFw;
                    break;
                case 25:
                    text = "Не удалось загрузить файловую систему ядра.";
                    description = "Версия ядра отличается от той, с которой полноценно может работать этот терминал. Необходимо заменить ПО терминала и (или) ядра.";
                    hint = ErrorHint.KernRst | ErrorHint.SyncKernFw;
                    break;
                case 26:
                    text = "Не удалось инициализировать канал номер " + ewi.ChannelNumber.ToString() + ".";
                    description = "Версия ядра отличается от той, с которой полноценно может работать этот терминал. Необходимо заменить ПО терминала и (или) ядра.";
                    hint = ErrorHint.KernRst | ErrorHint.SyncKernFw;
                    break;
                case 27:
                    text = "Не удалось инициализировать ось номер " + ewi.Data.ToString() + ".";
                    description = "Версия ядра отличается от той, с которой полноценно может работать этот терминал. Необходимо заменить ПО терминала и (или) ядра.";
                    hint = ErrorHint.KernRst | ErrorHint.SyncKernFw;
                    break;
                case 28:
                    text = "Не удалось инициализировать панель оператора.";
                    description = "Версия ядра отличается от той, с которой полноценно может работать этот терминал. Необходимо заменить ПО терминала и (или) ядра.";
                    hint = ErrorHint.KernRst | ErrorHint.SyncKernFw;
                    break;
                case 29:
                    text = "Не удалось инициализировать виртуальную станочную панель.";
                    description = "Версия ядра отличается от той, с которой полноценно может работать этот терминал. Необходимо заменить ПО терминала и (или) ядра.";
                    hint = ErrorHint.KernRst | ErrorHint.SyncKernFw;
                    break;
                case 30:
                    text = "Не удалось инициализировать виртуальную панель оператора.";
                    description = "Версия ядра отличается от той, с которой полноценно может работать этот терминал. Необходимо заменить ПО терминала и (или) ядра.";
                    hint = ErrorHint.KernRst | ErrorHint.SyncKernFw;
                    break;
                case 31:
                    text = "Не удалось загрузить сообщения об ошибках из ядра.";
                    description = "Версия ядра отличается от той, с которой полноценно может работать этот терминал. Необходимо заменить ПО терминала и (или) ядра.";
                    hint = ErrorHint.KernRst | ErrorHint.SyncKernFw;
                    break;
                case 32:
                    text = "Не удалось инициализировать обработчик инструментов.";
                    description = "Версия ядра отличается от той, с которой полноценно может работать этот терминал. Необходимо заменить ПО терминала и (или) ядра.";
                    hint = ErrorHint.KernRst | ErrorHint.SyncKernFw;
                    break;
                case 33:
                    text = "Не удалось инициализировать панель оператора либо станочную панель.";
                    description = "Версия ядра отличается от той, с которой полноценно может работать этот терминал. Необходимо заменить ПО терминала и (или) ядра.";
                    hint = ErrorHint.KernRst | ErrorHint.SyncKernFw;
                    break;
                case 34:
                    text = "Не удалось инициализировать вспомогательные функции терминала (в частности, обновление данных).";
                    description = "Требуется перезапуск терминала.";
                    hint = ErrorHint.KernRst | ErrorHint.SyncKernFw;
                    break;
                case 35:
                    // Case 35 is the number LoadNcMessages gives to its messages about failed
                    // reads. Their StringData, which says which read failed, becomes the text, and
                    // the description and hint point to the network link between kernel and
                    // terminal.
                    text = ewi.StringData;
                    description = "Вероятно, плохая связь ядра с терминалом. Необходимо проверить состояние сетевого оборудования, убедиться в отсутствии помех и перезапустить ядро.";
                    hint = ErrorHint.KernRst | ErrorHint.CheckNetwork;
                    break;
                default:
                    // Unknown numbers in this range, such as 12 or 50, return GenericError here,
                    // so GetEwiDescription does not cache them.
                    text = "Ошибка № " + ewi.Number.ToString();
                    description = "Нет описания.";
                    hint = ErrorHint.SendMsg;
                    return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }

       
    }
}
