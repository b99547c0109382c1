using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace EvvaVo
{
    /// <summary>
    /// Файл параметров привода: список строк и полученная из них модель (DriveParameters).
    /// Загрузка строк и каждая конвертация в модель заканчиваются извещением ChangeState,
    /// конвертация - ещё и событием ConvertFinished. Ход конвертации передаётся от конвертора.
    /// </summary>
    public class DriveParamFileData
    {
        // Форматы, которые пробует TryConvertToModel, по порядку.
        protected static readonly DriveParametersFormat[] _try_formats = new DriveParametersFormat[]
        {
            DriveParametersFormat.NC,
            DriveParametersFormat.VELRETOR,
            DriveParametersFormat.BR,
            DriveParametersFormat.TC2
        };

        protected SimpleLineList _lines = new SimpleLineList();
        protected DriveParameters _parameters = null;
        protected String _file_name = "";
        protected bool _is_loaded = false;
        protected Encoding _encoding = Encoding.UTF8;

        public event ChangeProcessState ProcessState;
        public event ConvertFinished ConvertFinished;

        public SimpleLineList Lines
        {
            get { return _lines; }
        }

        public DriveParameters Parameters
        {
            get { return _parameters; }
        }

        public String FileName
        {
            get { return _file_name; }
        }

        public bool IsLoaded
        {
            get { return _is_loaded; }
        }

        /// <summary>
        /// Все строки одним текстом.
        /// </summary>
        public String Content
        {
            // Lines are joined with the platform newline, so the separators may differ from those
            // in the loaded file. An empty list gives an empty string.
            get { return String.Join(Environment.NewLine, _lines.Data); }
        }

        public bool AddLine(String line)
        {
            return _lines.AddLine(line);
        }

        public bool InsertLine(int index_before, String line)
        {
            return _lines.InsertLine(index_before, line);
        }

        public bool DeleteLine(int index)
        {
            return _lines.DeleteLine(index);
        }

        public bool SetLineValue(int index, String text)
        {
            return _lines.SetLineValue(index, text);
        }

        /// <summary>
        /// Загружает строки из текста; модель сбрасывается, имя файла остаётся.
        /// </summary>
        public ErrorCodes LoadText(String text, Encoding encoding)
        {
            if (text == null)
                return ErrorCodes.NullPointer;

            // NewText goes out with an empty name. The file name is not changed here, so the
            // ChangeState that follows carries the previous file name.
            FireProcessState("", SessionUpdateKind.NewText);
            // CRLF pairs are turned into '\n' before the split, so no line keeps a trailing '\r'.
            // A lone '\r' stays inside its line. An empty text yields a single empty line.
            SetLines(text.Replace("\r\n", "\n").Split('\n'), encoding);
            FireProcessState(_file_name, SessionUpdateKind.ChangeState);
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Загружает строки файла; модель сбрасывается.
        /// </summary>
        public ErrorCodes LoadFile(String fileName, Encoding encoding)
        {
            if (String.IsNullOrEmpty(fileName))
                return ErrorCodes.NullPointer;

            // NewText is raised before the read. If the read fails, no ChangeState follows it.
            FireProcessState(fileName, SessionUpdateKind.NewText);
            String[] lines;
            try
            {
                // A null encoding falls back to the last one used, which is UTF8 until a load
                // supplies another.
                lines = File.ReadAllLines(fileName, encoding ?? _encoding);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.FsFileError;
            }

            // The name and lines change only after a successful read. A failed read leaves the
            // previous lines, model and name as they were.
            _file_name = fileName;
            SetLines(lines, encoding);
            FireProcessState(_file_name, SessionUpdateKind.ChangeState);
            return ErrorCodes.NoError;
        }

        protected void SetLines(String[] lines, Encoding encoding)
        {
            // The kept encoding is also the one SaveModelToFile writes with.
            if (encoding != null)
                _encoding = encoding;

            // The old model no longer matches the new lines. Parameters stays null until the next
            // successful conversion.
            _parameters = null;
            _lines.Clear();
            foreach (String line in lines)
                _lines.AddLine(line);
            // Nothing shown here ever resets this to false.
            _is_loaded = true;
        }

        /// <summary>
        /// Конвертирует строки в модель заданного формата.
        /// </summary>
        public ErrorCodes ConvertToModel(DriveParametersFormat format)
        {
            // Unknown means the format is detected by trying _try_formats.
            if (format == DriveParametersFormat.Unknown)
                return TryConvertToModel();

            return InternalConvertToModel(format, true);
        }

        /// <summary>
        /// Конвертирует строки в модель, перебирая известные форматы; первый удачный остаётся.
        /// </summary>
        public ErrorCodes TryConvertToModel()
        {
            // This value is returned only if _try_formats is empty.
            ErrorCodes err = ErrorCodes.GenericError;
            // The first format that converts wins. A text accepted by several formats is taken as
            // the earliest one in _try_formats, so reordering the array changes the result.
            for (int i = 0; i < _try_formats.Length; i++)
            {
                // о неудаче извещаем только по последнему формату
                err = InternalConvertToModel(_try_formats[i], i == _try_formats.Length - 1);
                if (err == ErrorCodes.NoError)
                    break;
            }
            return err;
        }

        protected ErrorCodes InternalConvertToModel(DriveParametersFormat format, bool fire_error)
        {
            ConvertorBase convertor = CreateConvertor(format);
            // Formats without a convertor fail here without raising any event.
            if (convertor == null)
                return ErrorCodes.Error_unsuitable_state;

            DriveParameters parameters;
            // The handler is attached only for this call, so the convertor's progress reaches our
            // ProcessState subscribers as if it were our own.
            convertor.ProcessState += OnConvertorProcessState;
            // The convertor gets a copy of the lines and cannot alter _lines.
            ErrorCodes err = convertor.Convert(new List<String>(_lines.Data), out parameters);
            convertor.ProcessState -= OnConvertorProcessState;

            // A failed conversion keeps whatever model was already present.
            if (err == ErrorCodes.NoError)
                _parameters = parameters;

            if (err == ErrorCodes.NoError || fire_error)
            {
                // The event carries the convertor's out value even when the conversion failed.
                FireConvertFinished(new DriveParamConvertEventArgs(GetReadKind(format), err, _file_name,
                    convertor.GetLastLineNumber(), parameters, convertor.GetLastParameter()));
                FireProcessState(_file_name, SessionUpdateKind.ChangeState);
            }
            return err;
        }

        /// <summary>
        /// Конвертирует текущие строки в модель и записывает модель в файл в заданном формате.
        /// </summary>
        public ErrorCodes ConvertToLineList(String filename, DriveParametersFormat format)
        {
            // The source format is always detected automatically, whatever target format is given.
            ErrorCodes err = TryConvertToModel();
            if (err != ErrorCodes.NoError)
                return err;

            return SaveModelToFile(filename, format);
        }

        /// <summary>
        /// Записывает текущую модель в файл в заданном формате (Unknown - в формате модели).
        /// </summary>
        public ErrorCodes SaveModelToFile(String filename, DriveParametersFormat format)
        {
            if (_parameters == null)
                return ErrorCodes.NullPointer;

            // With Unknown, the model is written back in the format it was read from.
            if (format == DriveParametersFormat.Unknown)
                format = _parameters.Format;

            ConvertorBase convertor = CreateConvertor(format);
            if (convertor == null)
                return ErrorCodes.Error_unsuitable_state;

            List<String> lines;
            convertor.ProcessState += OnConvertorProcessState;
            ErrorCodes err = convertor.Convert(_parameters, out lines);
            convertor.ProcessState -= OnConvertorProcessState;

            if (err == ErrorCodes.NoError)
            {
                try
                {
                    // The file is written in the encoding of the last load.
                    File.WriteAllLines(filename, lines, _encoding);
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex);
                    err = ErrorCodes.FsFileError;
                }
            }

            // ConvertFinished fires on success, on conversion failure and on write failure, but no
            // ChangeState follows any of them.
            FireConvertFinished(new DriveParamConvertEventArgs(GetWriteKind(format), err, filename,
                convertor.GetLastLineNumber(), _parameters, convertor.GetLastParameter()));
            return err;
        }

        protected static ConvertorBase CreateConvertor(DriveParametersFormat format)
        {
            switch (format)
            {
                case DriveParametersFormat.NC:
                    return new NcConvertor(DriveParametersFormat.NC);
                case DriveParametersFormat.VELRETOR:
                    return new VelretorConvertor();
                case DriveParametersFormat.BR:
                    return new BrConvertor();
                case DriveParametersFormat.TC2:
                // TC2STARTUP shares the TC2 convertor and the TC2 read and write kinds.
                case DriveParametersFormat.TC2STARTUP:
                    return new Tc2Convertor();
                default:
                    return null;
            }
        }

        protected static ConvertKind GetReadKind(DriveParametersFormat format)
        {
            switch (format)
            {
                case DriveParametersFormat.NC:
                    return ConvertKind.NC_file_to_Model;
                case DriveParametersFormat.VELRETOR:
                    return ConvertKind.VELRETOR_file_to_model;
                case DriveParametersFormat.BR:
                    return ConvertKind.BR_file_to_model;
                case DriveParametersFormat.TC2:
                case DriveParametersFormat.TC2STARTUP:
                    return ConvertKind.TC2_file_to_model;
                default:
                    return ConvertKind.Unknown;
            }
        }

        protected static ConvertKind GetWriteKind(DriveParametersFormat format)
        {
            ConvertKind kind = GetReadKind(format);
            if (kind == ConvertKind.Unknown)
                return kind;
            // запись отличается от чтения на 100
            return (ConvertKind)((int)kind + 100);
        }

        private void OnConvertorProcessState(Object sender, ProcessEventArgs args)
        {
            FireProcessState(args);
        }

        protected void FireProcessState(String text, SessionUpdateKind kind)
        {
            FireProcessState(new ProcessEventArgs(text, kind, 0, 0));
        }

        protected void FireProcessState(ProcessEventArgs args)
        {
            try
            {
                // Subscriber exceptions are logged and swallowed so that a failing handler cannot
                // abort a load or a conversion. A throwing handler does stop the later handlers in
                // the same call.
                if (ProcessState != null)
                    ProcessState(this, args);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
        }

        protected void FireConvertFinished(DriveParamConvertEventArgs args)
        {
            try
            {
                if (ConvertFinished != null)
                    ConvertFinished(this, args);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
        }
    }
}
