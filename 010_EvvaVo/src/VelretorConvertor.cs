/*
 * Reads and writes the VELRETOR text format for drive parameters. Reading runs as a state machine
 * in ConvertLineToParameterProp, which the base Convert drives line by line. Top-level tags seen
 * in Init choose a block, and version and info lines go to the collection. Each parameter tag
 * creates a VelretorDriveParameter, which then receives its property lines and value lines. An
 * InitCmds block then assigns startup numbers to parameters already read. Writing walks the
 * collection and emits the same tag blocks, using one Convert_Add_ helper per property line and
 * InternalGetStringValues for the values. The file version and the comment lines stay on the
 * instance between a read and a later write, so the written file uses the tag family of the file
 * that was read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace EvvaVo
{
    public class VelretorConvertor : ConvertorBase
    {
        /// <summary>
        /// Detailed reading states; the ConvertState property folds them onto the four base states.
        /// </summary>
        public enum VelretorConvertStates
        {
            Init,
            VELRETOR_DriveParamFileVersion,
            VELRETOR_DriveFileComment,
            VELRETOR_DriveInfo,
            VELRETOR_DriveParams,
            VELRETOR_DriveParam_start,
            VELRETOR_DriveParam,
            VELRETOR_DriveParam_string,
            VELRETOR_DriveParam_value,
            VELRETOR_DriveParam_value_end,
            VELRETOR_DriveParam_end,
            VELRETOR_StartupParam_start,
            VELRETOR_StartupParam,
            VELRETOR_StartupParam_end,
            VELRETOR_Data_start,
            VELRETOR_Data_end,
            Convert_OK,
            Convert_Error
        }

        /// <summary>
        /// универсальные сообщения, которыми ориентируется конвертер
        /// </summary>
        /// 
        public sealed class Tags
        {
            /// <summary>
            /// Each Drive tag has a Device twin. The reader accepts either one, and the writer
            /// picks one by _velretor_version, Drive for version 1 and Device for version 2.
            /// </summary>
            public const string DriveParamFileVersion_Start = "<DriveParamFileVersion>";
            public const string DriveParamFileVersion_End = "</DriveParamFileVersion>";
            public const string DeviceParamFileVersion_Start = "<DeviceParamFileVersion>";
            public const string DeviceParamFileVersion_End = "</DeviceParamFileVersion>";

            public const string DriveInfo_Start = "<DriveInfo>";
            public const string DriveInfo_End = "</DriveInfo>";
            public const string DeviceInfo_Start = "<DeviceInfo>";
            public const string DeviceInfo_End = "</DeviceInfo>";

            public const string FileComment_Start = "<FileComment>";
            public const string FileComment_End = "</FileComment>";

            public const string DriveParams_Start = "<DriveParams>";
            public const string DriveParams_End = "</DriveParams>";
            public const string DeviceParams_Start = "<DeviceParams>";
            public const string DeviceParams_End = "</DeviceParams>";

            /// <summary>
            /// Values are wrapped in SetValue in version 1 files and in Value in version 2.
            /// </summary>
            public const string SetValue_Start = "<SetValue>";
            public const string SetValue_End = "</SetValue>";
            public const string Value_Start = "<Value>";
            public const string Value_End = "</Value>";

            public const string InitCmds_Start = "<InitCmds>";
            public const string InitCmds_End = "</InitCmds>";
            /// <summary>
            /// Ends in a space with no '&gt;' because the parameter id follows inside the tag, so
            /// the reader matches it as a prefix with ContainsTag.
            /// </summary>
            public const string InitCmd_Start = "<InitCmd ";
            public const string InitCmd_End = "</InitCmd>";

            public const string Data_Start = "<Data>";
            public const string Data_End = "</Data>";
        }


        #region class parameters
        /// <summary>
        /// Состояние конверсии
        /// </summary>
        protected VelretorConvertStates _state = VelretorConvertStates.Init;

        /// <summary>
        /// номер очередной команды в списке запуска
        /// </summary>
        protected ushort _last_startup_index;

        /// <summary>
        /// текущее состояние конверсии, для котрой требуется вызов
        /// SetConvertState()
        /// </summary>
        protected override ConvertStates ConvertState
        {
            get
            {
                // Every intermediate reading state counts as Process. Only Convert_OK is success,
                // and Convert_Error falls to the default branch.
                switch (_state)
                {
                    case VelretorConvertStates.Init:
                        return ConvertStates.Init;

                    case VelretorConvertStates.VELRETOR_DriveParamFileVersion:
                    case VelretorConvertStates.VELRETOR_DriveFileComment:
                    case VelretorConvertStates.VELRETOR_DriveInfo:
                    case VelretorConvertStates.VELRETOR_DriveParams:

                    case VelretorConvertStates.VELRETOR_DriveParam_start:
                    case VelretorConvertStates.VELRETOR_DriveParam:
                    case VelretorConvertStates.VELRETOR_DriveParam_string:
                    case VelretorConvertStates.VELRETOR_DriveParam_value:
                    case VelretorConvertStates.VELRETOR_DriveParam_value_end:
                    case VelretorConvertStates.VELRETOR_DriveParam_end:

                    case VelretorConvertStates.VELRETOR_StartupParam_start:
                    case VelretorConvertStates.VELRETOR_StartupParam:
                    case VelretorConvertStates.VELRETOR_StartupParam_end:
                    case VelretorConvertStates.VELRETOR_Data_start:
                    case VelretorConvertStates.VELRETOR_Data_end:

                        return ConvertStates.Process;

                    case VelretorConvertStates.Convert_OK:
                        return ConvertStates.Convert_OK;

                    default:
                        return ConvertStates.Convert_Error;
                }
            }
        }

        /// <summary>
        /// необходимо вызывать для перемещения по состояниям
        /// </summary>
        protected virtual void SetConvertState(VelretorConvertStates state, DriveParameters parameters)
        {
            // This version ignores parameters and only stores the state.
            _state = state;
        }


        /// <summary>
        /// последний тег начала блока DriveParam
        /// правильное значение ожидается в конце
        /// </summary>
        protected string _last_param_tag = "";

        /// <summary>
        /// файл с версией 1 или 2
        /// </summary>
        protected int _velretor_version = 1;
        #endregion class parameters

        #region init

        /// <summary>
        /// _state is Init after construction. The base Convert does not reset it, and the writing
        /// Convert leaves it at Convert_OK or Convert_Error, so a read starts from whatever state
        /// the instance holds.
        /// </summary>
        public VelretorConvertor()
        {
            _state = VelretorConvertStates.Init;
        }

        #endregion init

        /// <summary>
        /// создание параметров соответствующего типа
        /// Перегружается в наследнике
        /// </summary>
        protected override DriveParameters CreateParameters()
        {
            // Reading fills this collection type, which also picks the export date out of the info
            // lines.
            return new VelretorDriveParameters();
        }


        #region public/internal - common methods

        /// <summary>
        /// Unlike IsTag, this does not trim the line. The first character must be '&lt;', the last
        /// must be '&gt;', and the line needs more than five characters. The text between the
        /// brackets must parse as a parameter id. If data is null, a new helper is created;
        /// otherwise the existing one is refilled in place, so the caller's helper ends up holding
        /// the parsed id.
        /// </summary>
        protected virtual bool IsStartParamTag(string line, ref SercosParameterID data)
        {
            if (string.IsNullOrEmpty(line))
            {
                return false;
            }
            if (line[0] != '<')
            {
                return false;
            }
            if (line.Length <= 5)
            {
                return false;
            }
            if (line[line.Length - 1] != '>')
            {
                return false;
            }
            if (data == null)
            {
                data = new SercosParameterID();
            }

            // Drops the two brackets, so "<ABC123>" leaves "ABC123" for the id parser.
            string inner = line.Substring(1, line.Length - 2);
            if ( !data.TryParseStringParamID_S2(inner) )
            {
                return false;
            }

            return true;
        }
        #endregion public/internal - common methods

        #region Параметры <<< чтение из файла

        public override ErrorCodes Convert(
            List<string> lines, out DriveParameters parameters
        )
        {
            // The base loop does the reading and calls ConvertLineToParameterProp for each
            // non-empty line.
            return base.Convert(lines, out parameters);
        }

        /// <summary>
        /// parameter is the object being built. It persists between calls through the base loop's
        /// curparam, so every state after a parameter tag or an InitCmd line works on that same
        /// object.
        /// </summary>
        protected override ErrorCodes ConvertLineToParameterProp(DriveParameters parameters, ref DriveParameter parameter, string line)
        {
            if (parameters == null)
            {
                return ErrorCodes.NullPointer;
            }
            if (string.IsNullOrEmpty(line))
            {
                return ErrorCodes.NoError;
            }
            //
            ErrorCodes err = ErrorCodes.NoError;
            // Each case either returns NoError to consume the line, returns an error to stop the
            // whole read, or breaks to the final NoError, which silently skips the line.
            switch (_state)
            {
                #region Исходное состояние - спиcок версий
                case VelretorConvertStates.Init:
                    // The version start tag also fixes the file version: 1 for
                    // DriveParamFileVersion and 2 for DeviceParamFileVersion. The writer later
                    // chooses its tags from this value.
                    if (IsTag(line, Tags.DriveParamFileVersion_Start))
                    {
                        _velretor_version = 1;
                        SetConvertState(VelretorConvertStates.VELRETOR_DriveParamFileVersion, parameters);
                        return ErrorCodes.NoError;
                    }
                    if (IsTag(line, Tags.DeviceParamFileVersion_Start))
                    {
                        _velretor_version = 2;
                        SetConvertState(VelretorConvertStates.VELRETOR_DriveParamFileVersion, parameters);
                        return ErrorCodes.NoError;
                    }
                    if (IsTag(line, Tags.DriveInfo_Start) ||
                        IsTag(line, Tags.DeviceInfo_Start)
                        )
                    {
                        SetConvertState(VelretorConvertStates.VELRETOR_DriveInfo, parameters);
                        return ErrorCodes.NoError;
                    }
                    if (IsTag(line, Tags.FileComment_Start))
                    {
                        SetConvertState(VelretorConvertStates.VELRETOR_DriveFileComment, parameters);
                        return ErrorCodes.NoError;
                    }
                    if (IsTag(line, Tags.DriveParams_Start) ||
                        IsTag(line, Tags.DeviceParams_Start)
                        )
                    {
                        // Startup numbers for a later InitCmds block restart at 0 for each
                        // parameter block.
                        _last_startup_index = 0;
                        SetConvertState(VelretorConvertStates.VELRETOR_DriveParams, parameters);
                        return ErrorCodes.NoError;
                    }
                    if (IsTag(line, Tags.InitCmds_Start))
                    {
                        SetConvertState(VelretorConvertStates.VELRETOR_StartupParam_start, parameters);
                        return ErrorCodes.NoError;
                    }
                    // Any other non-empty line between blocks, including an unknown tag, stops the
                    // read, and the state stays Init.
                    return ErrorCodes.GenericError;
                #endregion Исходное состояние - спиcок версий

                #region Чтение списка версий
                case VelretorConvertStates.VELRETOR_DriveParamFileVersion:
                    // Either end tag closes the block, whichever family opened it.
                    if ( IsTag(line, Tags.DriveParamFileVersion_End) ||
                        IsTag(line, Tags.DeviceParamFileVersion_End) )
                    {
                        SetConvertState(VelretorConvertStates.Init, parameters);
                        return ErrorCodes.NoError;
                    }
                    // Every other line is a version line. It goes to the collection as it is, and
                    // the collection's result becomes the result for this line.
                    return parameters.AddVersionLine(line);
                #endregion Чтение списка версий

                #region Чтение информации о приводе
                case VelretorConvertStates.VELRETOR_DriveInfo:
                    if ( IsTag(line, Tags.DriveInfo_End) ||
                        IsTag(line, Tags.DeviceInfo_End) )
                    {
                        SetConvertState(VelretorConvertStates.Init, parameters);
                        return ErrorCodes.NoError;
                    }
                    // Info lines go to VelretorDriveParameters.AddDriveInfoLine, which also reads
                    // the export date.
                    return parameters.AddDriveInfoLine(line);
                #endregion Чтение информации о приводе

                #region Чтение комментариев файла
                case VelretorConvertStates.VELRETOR_DriveFileComment:
                    if ( IsTag(line, Tags.FileComment_End) )
                    {
                        SetConvertState(VelretorConvertStates.Init, parameters);
                        return ErrorCodes.NoError;
                    }
                    // Comment lines are appended to the instance list. This class never clears
                    // that list, so a second read on the same instance adds to it.
                    if ( _file_comment_lines != null )
                    {
                        _file_comment_lines.Add( line );
                    }
                    return ErrorCodes.NoError;
                #endregion Чтение комментариев файла

                #region Чтение параметра >>> начальное положение
                case VelretorConvertStates.VELRETOR_DriveParams:
                case VelretorConvertStates.VELRETOR_DriveParam_end:
                    {
                        // A version 1 file ends with </DriveParams>, so this is final success.
                        // Lines after it are accepted and ignored in Convert_OK.
                        if (IsTag(line, Tags.DriveParams_End))
                        {
                            SetConvertState(VelretorConvertStates.Convert_OK, parameters);
                            return ErrorCodes.NoError;
                        }
                        // A version 2 parameter block returns to Init so that an InitCmds block
                        // can follow. The read then reaches Convert_OK only at </InitCmds>.
                        if (IsTag(line, Tags.DeviceParams_End))
                        {
                            SetConvertState(VelretorConvertStates.Init, parameters);
                            return ErrorCodes.NoError;
                        }
                        //
                        if (!IsStartParamTag(line, ref _param_id_helper))
                        {
                            SetConvertState(VelretorConvertStates.Convert_Error, parameters);
                            return ErrorCodes.GenericError;
                        }
                        try
                        {
                            // The parameter joins the collection before its properties are read,
                            // so a failure on a later line leaves it in the collection.
                            parameter = new VelretorDriveParameter(parameters);

                            // добавляем параметр
                            err = parameter.SetHeader(_param_id_helper, IfaceDevTypes.SoE);
                            if (err != ErrorCodes.NoError)
                            {
                                SetConvertState(VelretorConvertStates.Convert_Error, parameters);
                                return ErrorCodes.GenericError;
                            }
                            //
                            err = parameters.AddDriveParameter(parameter);
                            if (err != ErrorCodes.NoError)
                            {
                                SetConvertState(VelretorConvertStates.Convert_Error, parameters);
                                return ErrorCodes.GenericError;
                            }
                        }
                        catch (Exception exc)
                        {
                            Logger.LogException(exc);
                            SetConvertState(VelretorConvertStates.Convert_Error, parameters);
                            return ErrorCodes.GenericError;
                        }
                        //
                        _last_param_tag = TextUtilites.GetEndXmlTag(_param_id_helper.StringId);
                        SetConvertState(VelretorConvertStates.VELRETOR_DriveParam_start, parameters);
                        return ErrorCodes.NoError;
                    }
                #endregion Чтение параметра >>> начальное положение
                //
                #region Чтение параметра >>> содержимое
                case VelretorConvertStates.VELRETOR_DriveParam_start:
                case VelretorConvertStates.VELRETOR_DriveParam:
                    {
                        // Property lines come first, and the first SetValue or Value tag starts
                        // the value block.
                        if (IsTag(line, Tags.SetValue_Start) ||
                            IsTag(line, Tags.Value_Start)
                            )
                        {
                            SetConvertState(VelretorConvertStates.VELRETOR_DriveParam_value, parameters);
                            return ErrorCodes.NoError;
                        }
                        //
                        SetConvertState(VelretorConvertStates.VELRETOR_DriveParam_string, parameters);
                        // Each "Tag: value" line is parsed by
                        // VelretorDriveParameter.AddStringProp. An unknown tag or a bad value
                        // stops the read with that error code.
                        err = parameter.AddStringProp(line);
                        if (err != ErrorCodes.NoError)
                        {
                            SetConvertState(VelretorConvertStates.Convert_Error, parameters);
                            return err;
                        }
                        return err;
                    }
                #endregion Чтение параметра >>> содержимое
                //
                #region Чтение параметра >>> значения
                case VelretorConvertStates.VELRETOR_DriveParam_string:
                    {
                        if (IsTag(line, Tags.SetValue_Start) ||
                            IsTag(line, Tags.Value_Start)
                            )
                        {
                            SetConvertState(VelretorConvertStates.VELRETOR_DriveParam_value, parameters);
                            return ErrorCodes.NoError;
                        }
                        //
                        err = parameter.AddStringProp(line);
                        if (err != ErrorCodes.NoError)
                        {
                            SetConvertState(VelretorConvertStates.Convert_Error, parameters);
                            return err;
                        }
                        return err;
                    }
                case VelretorConvertStates.VELRETOR_DriveParam_value:
                    {
                        // Every line up to the closing value tag is a value line. AddStringValue
                        // turns it into bytes according to the data type already read.
                        if (IsTag(line, Tags.SetValue_End) ||
                            IsTag(line, Tags.Value_End)
                            )
                        {
                            SetConvertState(VelretorConvertStates.VELRETOR_DriveParam_value_end, parameters);
                            return ErrorCodes.NoError;
                        }
                        err = parameter.AddStringValue(line);
                        if (err != ErrorCodes.NoError)
                        {
                            SetConvertState(VelretorConvertStates.Convert_Error, parameters);
                            return err;
                        }
                        return err;
                    }
                #endregion Чтение параметра >>> значения
                //
                #region Чтение параметра >>> конец

                case VelretorConvertStates.VELRETOR_DriveParam_value_end:
                    {
                        // Only the closing tag for this parameter's id completes it. The property
                        // and value checks run here, once all of the parameter's lines are in.
                        if (IsTag(line, _last_param_tag))
                        {
                            // Начинаем проверку всех членов класса на возможность записи в файл VELRETOR:
                            // должны быть корректно инициализированы все параметры
                            err = parameter.CheckProperties();
                            if (err != ErrorCodes.NoError)
                            {
                                SetConvertState(VelretorConvertStates.Convert_Error, parameters);
                                return err;
                            }

                            // для всех строк в значении: равный размер для всех строк + 
                            err = parameter.CheckValues();
                            if (err != ErrorCodes.NoError)
                            {
                                SetConvertState(VelretorConvertStates.Convert_Error, parameters);
                                return err;
                            }

                            //
                            SetConvertState(VelretorConvertStates.VELRETOR_DriveParam_end, parameters);
                            return err;
                        }
                        // </DriveParams> at this point ends the file without the parameter's
                        // closing tag, and CheckProperties and CheckValues do not run for it. Any
                        // other line falls through and is skipped.
                        if (IsTag(line, Tags.DriveParams_End))
                        {
                            SetConvertState(VelretorConvertStates.Convert_OK, parameters);
                            return ErrorCodes.NoError;
                        }
                        //
                        break;
                    }
                #endregion Чтение параметра >>> конец
                //
                #region Чтение команд >>> начальное положение
                case VelretorConvertStates.VELRETOR_StartupParam_start:
                    {
                        // </InitCmds> is the successful end of a version 2 file. Lines that are
                        // neither this tag nor an InitCmd start are skipped.
                        if (IsTag(line, Tags.InitCmds_End))
                        {
                            SetConvertState(VelretorConvertStates.Convert_OK, parameters);
                            return ErrorCodes.NoError;
                        }
                        //
                        if ( ContainsTag(line, Tags.InitCmd_Start) )
                        {
                            //
                            // достаем из тега id
                            string param_id_03 = line.Replace(Tags.InitCmd_Start, "");
                            // The id is what remains after removing the tag prefix, every '>' and
                            // surrounding spaces, so "<InitCmd ABC>" gives "ABC".
                            param_id_03 = param_id_03.Replace(">", "");
                            param_id_03 = param_id_03.Trim();
                            //
                            parameter = parameters.FindParameter(param_id_03);
                            // A startup command can only refer to a parameter read earlier in the
                            // parameter block; an unknown id stops the read.
                            if (parameter == null)
                            {
                                SetConvertState(VelretorConvertStates.Convert_Error, parameters);
                                return ErrorCodes.NullPointer;
                            }
                            // Numbers follow the order of the InitCmd entries: the first gets 0,
                            // the next 1, and so on. This overwrites any number read from the
                            // parameter's Startup list line.
                            parameter.Startup.startup_number = _last_startup_index;
                            _last_startup_index++;
                            SetConvertState(VelretorConvertStates.VELRETOR_StartupParam, parameters);
                            return ErrorCodes.NoError;
                        }
                        //
                        break;
                    }
                #endregion Чтение команд >>> начальное положение
                //
                #region Чтение команд >>> строки данных
                case VelretorConvertStates.VELRETOR_StartupParam:
                case VelretorConvertStates.VELRETOR_Data_end:
                    {
                        // </InitCmd> returns to the start state, ready for the next command.
                        if (IsTag(line, Tags.InitCmd_End))
                        {
                            SetConvertState(VelretorConvertStates.VELRETOR_StartupParam_start, parameters);
                            return ErrorCodes.NoError;
                        }
                        //
                        if (parameter == null)
                        {
                            SetConvertState(VelretorConvertStates.Convert_Error, parameters);
                            return ErrorCodes.NullPointer;
                        }
                        // Property lines inside an InitCmd apply to the parameter found by its id,
                        // on top of what its parameter block set.
                        if (IsTag(line, Tags.Data_Start))
                        {
                            SetConvertState(VelretorConvertStates.VELRETOR_Data_start, parameters);
                            return ErrorCodes.NoError;
                        }
                        // A failure here only moves the state to Convert_Error, and this call
                        // still returns NoError. The next line then reaches the default branch and
                        // returns Error_unsuitable_state; if no line follows, the base's final
                        // state check rejects the read.
                        err = parameter.AddStringProp(line);
                        if (err != ErrorCodes.NoError)
                        {
                            SetConvertState(VelretorConvertStates.Convert_Error, parameters);
                        }
                        //
                        break;
                    }
                #endregion Чтение команд >>> строки данных
                //
                #region Чтение команд >>> строки данных
                case VelretorConvertStates.VELRETOR_Data_start:
                    {
                        // Data lines up to </Data> go to SetStringValue of the same parameter.
                        // After </Data>, VELRETOR_Data_end handles further lines the same way as
                        // VELRETOR_StartupParam.
                        if (IsTag(line, Tags.Data_End))
                        {
                            SetConvertState(VelretorConvertStates.VELRETOR_Data_end, parameters);
                            return ErrorCodes.NoError;
                        }
                        //
                        if (parameter == null)
                        {
                            SetConvertState(VelretorConvertStates.Convert_Error, parameters);
                            return ErrorCodes.NullPointer;
                        }
                        // A failure here is reported the same delayed way as a failed property
                        // line inside an InitCmd.
                        err = parameter.SetStringValue(line);
                        if (err != ErrorCodes.NoError)
                        {
                            SetConvertState(VelretorConvertStates.Convert_Error, parameters);
                        }
                        //
                        break;
                    }
                #endregion Чтение команд >>> строки данных
                //
                #region Состояния ошибки и окончания конверсии

                case VelretorConvertStates.Convert_OK:
                    // Lines after a successful end tag are accepted and ignored.
                    return ErrorCodes.NoError;

                default:
                    // This branch is reached in Convert_Error, so once an error state is set,
                    // every further line fails.
                    return ErrorCodes.Error_unsuitable_state;
                #endregion Состояния ошибки и окончания конверсии
            }
            return ErrorCodes.NoError;
        }
        #endregion Параметры <<< чтение из файла

        #region Параметры >>> запись в файл

        /// <summary>
        /// Builds the whole file in memory, in this order: the version block, the info block, a
        /// comment block for version 2 only, and then one block per parameter. Each tag pair is
        /// chosen by _velretor_version.
        /// </summary>
        public override ErrorCodes Convert(DriveParameters parameters, out List<string> lines)
        {
            lines = null;
            //
            SetConvertState(VelretorConvertStates.Init, parameters);
            SetSessionState(parameters, true);
            // With -1 here, GetLastLineNumber reports 0 after writing, whatever state the write
            // ends in.
            _last_line_index = -1;
            // Cleared so that GetLastParameter names a parameter only once the parameter loop has
            // started.
            _last_drive_parameter = null;
            //
            int pcSum = 0;
            int itemsSum = 0;
            int itemsCount = 0;
            int itemsRelease = 0;
            int itemsCounter = 0;
            int i = 0;
            //
            ErrorCodes err = ErrorCodes.NoError;
            //
            // отступ
            string pre_prop = "  ";

            try
            {
                SafeFireProcessEvent("Конверсия в строки", SessionUpdateKind.Start, 0, 0);
                //
                try
                {
                    lines = new List<string>();
                    //
                    // объединяем всю информацию
                    pcSum = 0;
                    // pcSum is the item total for progress events. Comment lines are counted even
                    // for version 1, where they are not written, so the running count can stay
                    // below the total.
                    if (parameters.VersionProp != null)
                    {
                        pcSum += parameters.VersionProp.Count;
                    }
                    if (parameters.InfoProp != null)
                    {
                        pcSum += parameters.InfoProp.Count;
                    }
                    if (_file_comment_lines != null)
                    {
                        pcSum += _file_comment_lines.Count;
                    }
                    if (parameters.DriveParametersProp != null)
                    {
                        pcSum += parameters.DriveParametersProp.Count;
                    }
                    //
                    itemsRelease = pcSum / 100;
                    if (itemsRelease < 1)
                    {
                        itemsRelease = 1;
                    }
                    // One counter runs across all blocks, so the update cadence carries over block
                    // boundaries.
                    itemsCounter = 0;
                    //
                    // Версия
                    if (_velretor_version == 1)
                    {
                        lines.Add(Tags.DriveParamFileVersion_Start);
                    }
                    else
                    {
                        lines.Add(Tags.DeviceParamFileVersion_Start);
                    }
                    itemsCount = 0;
                    if (parameters.VersionProp != null)
                    {
                        itemsCount = parameters.VersionProp.Count;
                    }
                    for (i = 0; i < itemsCount; i++)
                    {
                        lines.Add(pre_prop + parameters.VersionProp[i]);
                        itemsCounter++;
                        itemsSum++;
                        if (itemsCounter >= itemsRelease)
                        {
                            SafeFireProcessEvent("Отконвертировано в строки",
                                SessionUpdateKind.Update, (uint)pcSum, (uint)itemsSum);
                            itemsCounter = 0;
                        }
                    }
                    if (_velretor_version == 1)
                    {
                        lines.Add(Tags.DriveParamFileVersion_End);
                    }
                    else
                    {
                        lines.Add(Tags.DeviceParamFileVersion_End);
                    }
                    //
                    // Информация о приводе
                    if (_velretor_version == 1)
                    {
                        lines.Add(Tags.DriveInfo_Start);
                    }
                    else
                    {
                        lines.Add(Tags.DeviceInfo_Start);
                    }
                    itemsCount = 0;
                    if (parameters.InfoProp != null)
                    {
                        itemsCount = parameters.InfoProp.Count;
                    }
                    string text = "";
                    for (i = 0; i < itemsCount; i++)
                    {
                        text = parameters.InfoProp[i];
                        // An info line containing the export-date text is rewritten from
                        // DateTimeOfExport, converted to UTC and formatted in the invariant
                        // culture, which is the form AddDriveInfoLine parses when reading. The
                        // rest of the original line is dropped.
                        if (text.Contains("Date of export: "))
                        {
                            string pre_val = "Date of export: ";
                            DateTime dt_field = parameters.DateTimeOfExport;
                            dt_field = dt_field.ToUniversalTime();
                            text = pre_val + dt_field.ToString(System.Globalization.CultureInfo.InvariantCulture);
                        }
                        lines.Add(pre_prop + text);
                        itemsCounter++;
                        itemsSum++;
                        if (itemsCounter >= itemsRelease)
                        {
                            SafeFireProcessEvent("Отконвертировано в строки",
                                SessionUpdateKind.Update, (uint)pcSum, (uint)itemsSum);
                            itemsCounter = 0;
                        }
                    }
                    if (_velretor_version == 1)
                    {
                        lines.Add(Tags.DriveInfo_End);
                    }
                    else
                    {
                        lines.Add(Tags.DeviceInfo_End);
                    }
                    //
                    // комментарии
                    if (_velretor_version > 1)
                    {
                        lines.Add(Tags.FileComment_Start);
                        if (_file_comment_lines != null && _file_comment_lines.Count > 0)
                        {
                            foreach (string comment_line in _file_comment_lines)
                            {
                                lines.Add(pre_prop + comment_line);
                                itemsCounter++;
                                itemsSum++;
                                if (itemsCounter >= itemsRelease)
                                {
                                    SafeFireProcessEvent("Отконвертировано в строки",
                                        SessionUpdateKind.Update, (uint)pcSum, (uint)itemsSum);
                                    itemsCounter = 0;
                                }
                            }
                        }
                        lines.Add(Tags.FileComment_End);
                    }
                    //
                    // Параметры привода
                    if (_velretor_version == 1)
                    {
                        lines.Add(Tags.DriveParams_Start);
                    }
                    else
                    {
                        lines.Add(Tags.DeviceParams_Start);
                    }
                    itemsCount = 0;
                    if (parameters.DriveParametersProp != null)
                    {
                        itemsCount = parameters.DriveParametersProp.Count;
                    }
                    for (i = 0; i < itemsCount; i++)
                    {
                        // Progress is counted before the parameter is converted, so an update
                        // already includes the parameter being written.
                        itemsCounter++;
                        itemsSum++;
                        if (itemsCounter >= itemsRelease)
                        {
                            SafeFireProcessEvent("Отконвертировано в строки",
                                SessionUpdateKind.Update, (uint)pcSum, (uint)itemsSum);
                            itemsCounter = 0;
                        }
                        // Appends the parameter's lines to the same list. The first failure marks
                        // the state Convert_Error and returns its code, and lines keeps the
                        // partial output.
                        err = Convert(parameters.DriveParametersProp[i], lines);
                        if (err != ErrorCodes.NoError)
                        {
                            SetConvertState(VelretorConvertStates.Convert_Error, parameters);
                            return err;
                        }
                    }
                    if (_velretor_version == 1)
                    {
                        lines.Add(Tags.DriveParams_End);
                    }
                    else
                    {
                        lines.Add(Tags.DeviceParams_End);
                    }
                    //
                }
                catch (Exception exc)
                {
                    // Any exception, including one caused by a null parameters collection, ends as
                    // GenericError with the state set to Convert_Error.
                    Logger.LogException(exc);
                    SetConvertState(VelretorConvertStates.Convert_Error, parameters);
                    return ErrorCodes.GenericError;
                }

                // Success is recorded only when the inner block finishes without returning early.
                SetConvertState(VelretorConvertStates.Convert_OK, parameters);
            }
            finally
            {
                SetSessionState(parameters, false);
                SafeFireProcessEvent("", SessionUpdateKind.End, 0, 0);
                // err holds only a parameter conversion failure; an exception has already set
                // Convert_Error in the catch.
                if (err != ErrorCodes.NoError)
                {
                    SetConvertState(VelretorConvertStates.Convert_Error, parameters);
                }
            }
            if (_state != VelretorConvertStates.Convert_OK)
            {
                return ErrorCodes.Error_unsuitable_state;
            }
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// получить строки из одного параметра в контексте файла VELRETOR
        /// </summary>
        /// <returns></returns>
        protected virtual ErrorCodes Convert(DriveParameter parameter, List<string> lines)
        {
            // Writes one parameter as an indented block: the opening tag at two spaces, eleven
            // property lines at four, the value tag pair at four with value lines at six, then the
            // closing tag. Any helper failure returns at once, leaving the lines written so far in
            // the list.
            if (parameter == null || lines == null)
            {
                return ErrorCodes.GenericError;
            }
            //
            _last_drive_parameter = parameter;
            string last_line = "";
            string colon = ": ";
            //
            string str = "  ";
            string second_offset = str + str;
            string third_offset = second_offset + str;
            //
            ErrorCodes err = ErrorCodes.NoError;
            //
            SercosParameterID param_id = parameter.Header;
            // A parameter without an id string cannot be written, because both of its tags are
            // built from that string.
            if (param_id == null || string.IsNullOrEmpty(param_id.StringId))
            {
                return ErrorCodes.GenericError;
            }
            //
            // start xml tag
            try
            {
                // начало записи
                last_line = str + TextUtilites.GetBeginXmlTag(param_id.StringId);
                lines.Add(last_line);
                //
                // Name
                err = Convert_Add_Name(parameter, lines, second_offset, colon);
                if ( err != ErrorCodes.NoError )
                {
                    return err;
                }
                // Function
                err = Convert_Add_Function(parameter, lines, second_offset, colon);
                if (err != ErrorCodes.NoError)
                {
                    return err;
                }
                // Data Length
                err = Convert_Add_DataLength(parameter, lines, second_offset, colon);
                if (err != ErrorCodes.NoError)
                {
                    return err;
                }
                // Data Type
                err = Convert_Add_DataType(parameter, lines, second_offset, colon);
                if (err != ErrorCodes.NoError)
                {
                    return err;
                }
                // Write Access
                err = Convert_Add_WriteAccess(parameter, lines, second_offset, colon);
                if (err != ErrorCodes.NoError)
                {
                    return err;
                }
                // Startup list
                err = Convert_Add_Startuplist(parameter, lines, second_offset, colon);
                if (err != ErrorCodes.NoError)
                {
                    return err;
                }
                // Minimum
                err = Convert_Add_Minimum(parameter, lines, second_offset, colon);
                if (err != ErrorCodes.NoError)
                {
                    return err;
                }
                // Maximum
                err = Convert_Add_Maximum(parameter, lines, second_offset, colon);
                if (err != ErrorCodes.NoError)
                {
                    return err;
                }
                // Attribute
                err = Convert_Add_Attribute(parameter, lines, second_offset, colon);
                if (err != ErrorCodes.NoError)
                {
                    return err;
                }
                // Unit
                err = Convert_Add_Unit(parameter, lines, second_offset, colon);
                if (err != ErrorCodes.NoError)
                {
                    return err;
                }
                // Flags
                err = Convert_Add_Flags(parameter, lines, second_offset, colon);
                if (err != ErrorCodes.NoError)
                {
                    return err;
                }
                // начало значений
                if (_velretor_version == 1)
                {
                    lines.Add(second_offset + Tags.SetValue_Start);
                }
                else
                {
                    lines.Add(second_offset + Tags.Value_Start);
                }
                //
                err = InternalGetStringValues(third_offset, parameter, lines);
                //
                // конец значений
                if (_velretor_version == 1)
                {
                    lines.Add(second_offset + Tags.SetValue_End);
                }
                else
                {
                    lines.Add(second_offset + Tags.Value_End);
                }
                //
                // конец записи
                last_line = str + TextUtilites.GetEndXmlTag(param_id.StringId);
                lines.Add(last_line);
            }
            catch (Exception exc)
            {
                Logger.LogException(exc);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }


        /// <summary>
        /// Turns RawData into value lines. Text parameters give a single line with all bytes
        /// decoded as ASCII. The numeric types give one line per ItemSize bytes, each formatted by
        /// DriveParamDataConvertor using the parameter's attribute.
        /// </summary>
        protected ErrorCodes InternalGetStringValues(string pre_val, DriveParameter parameter, List<string> lines)
        {
            if ( parameter == null || lines == null )
            {
                return ErrorCodes.GenericError;
            }
            //
            byte[] data = parameter.RawData;
            if ( data == null )
            {
                return ErrorCodes.GenericError;
            }
            // A null or empty prefix means no indentation.
            if ( string.IsNullOrEmpty(pre_val) )
            {
                pre_val = "";
            }
            string val = pre_val;
            //
            DriveParamDataType data_type = parameter.DataType;
            byte data_item_size = parameter.ItemSize;
            //
            try
            {
                // чтение строки
                if (data_type == DriveParamDataType.Text)
                {
                    val = pre_val + Encoding.ASCII.GetString(data);
                    lines.Add(val);
                    return ErrorCodes.NoError;
                }
                //
                // чтение недесятичных и целочисленных данных
                val = "";
                int raw_len1 = data.Length;
                int fromPosIndex = 0;
                while (raw_len1 >= data_item_size)
                {
                    switch (data_type)
                    {
                        case DriveParamDataType.Float:
                        case DriveParamDataType.IntDec:
                        case DriveParamDataType.UInt16id:
                        case DriveParamDataType.UIntDec:
                        case DriveParamDataType.UIntHex:
                            if (!DriveParamDataConvertor.GetStringValuesFromBytes(
                                data, fromPosIndex, parameter.AttributeProp, out val
                                ))
                            {
                                // A value that cannot be formatted is written as "---", so there
                                // is still one line per item.
                                val = pre_val + "---";
                            }
                            else
                            {
                                val = pre_val + val;
                            }
                            break;
                        default:
                            // Types outside this list, such as Bin, cannot be written as values.
                            return ErrorCodes.GenericError;
                    }
                    lines.Add(val);
                    raw_len1 -= data_item_size;
                    fromPosIndex += data_item_size;
                }
                //
                if (raw_len1 > 0)
                {
                    return ErrorCodes.GenericError;
                }
            }
            catch (Exception exc)
            {
                Logger.LogException(exc);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// 'Name: '
        /// </summary>
        protected virtual ErrorCodes Convert_Add_Name(DriveParameter parameter, List<string> lines,
            string pre_prop, string colon
            )
        {
            try
            {
                // An empty name still writes the line, as "Name: " with nothing after it.
                string last_line = pre_prop + "Name" + colon;
                if (!string.IsNullOrEmpty(parameter.Name))
                {
                    last_line += parameter.Name;
                }
                lines.Add(last_line);
            }
            catch (Exception exc)
            {
                Logger.LogException(exc);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }


        /// <summary>
        /// 'Function: '
        /// </summary>
        protected virtual ErrorCodes Convert_Add_Function(DriveParameter parameter, List<string> lines,
            string pre_prop, string colon
            )
        {
            try
            {
                // Function needs the mandatory phase that only the VELRETOR parameter class has,
                // so other parameter classes fail here.
                VelretorDriveParameter velretor_drive_parameter = parameter as VelretorDriveParameter;
                if ( velretor_drive_parameter == null)
                {
                    return ErrorCodes.GenericError;
                }
                //
                string last_line = pre_prop + "Function" + colon;
                //
                CommunicationPhases mandatory_phase = velretor_drive_parameter.FuncMandatory;
                // Commands have no Function form in this writer.
                if (parameter.IsCommand)
                {
                    return ErrorCodes.GenericError;
                }
                if (mandatory_phase == CommunicationPhases.None)
                {
                    last_line += "Parameter";
                }
                else
                {
                    last_line += "Parameter (Mandatory in ";
                    // PreOp is checked first, so a phase with both bits set is written as PreOp,
                    // and a phase with neither bit is an error. For example, SafeOp gives
                    // "Parameter (Mandatory in SafeOp)", which SetFunction reads back.
                    if ((mandatory_phase & CommunicationPhases.PreOp) == CommunicationPhases.PreOp)
                    {
                        last_line += "PreOp";
                    }
                    else if ((mandatory_phase & CommunicationPhases.SafeOp) == CommunicationPhases.SafeOp)
                    {
                        last_line += "SafeOp";
                    }
                    else
                    {
                        return ErrorCodes.GenericError;
                    }
                    last_line += ")";
                }
                lines.Add(last_line);
                //
            }
            catch (Exception exc)
            {
                Logger.LogException(exc);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }


        /// <summary>
        /// 'Data Length: Bit16' || 'Data Length: Bit32' (одно значение)
        /// 'Data Length: Bit8List' || 'Data Length: Bit16List' (список)
        /// </summary>
        protected virtual ErrorCodes Convert_Add_DataLength(DriveParameter parameter, List<string> lines,
            string pre_prop, string colon
            )
        {
            try
            {
                string last_line = pre_prop + "Data Length" + colon;
                //
                if ( parameter.IsList )
                {
                    switch ( parameter.ItemSize )
                    {
                        case 1:
                            last_line += "Bit8List";
                            break;
                        case 2:
                            last_line += "Bit16List";
                            break;
                        default:
                            return ErrorCodes.GenericError;
                    }
                }
                else
                {
                    switch (parameter.ItemSize)
                    {
                        case 2:
                            last_line += "Bit16";
                            break;
                        case 4:
                            last_line += "Bit32";
                            break;
                        default:
                            return ErrorCodes.GenericError;
                    }
                }
                //
                lines.Add(last_line);
            }
            catch (Exception exc)
            {
                Logger.LogException(exc);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }


        /// <summary>
        /// 'Data Type: Decimal'
        /// </summary>
        protected virtual ErrorCodes Convert_Add_DataType(DriveParameter parameter, List<string> lines,
            string pre_prop, string colon
            )
        {
            try
            {
                string last_line = pre_prop + "Data Type" + colon;
                //
                switch (parameter.DataType)
                {
                    case DriveParamDataType.IntDec:
                        last_line += "Decimal";
                        break;
                    case DriveParamDataType.Float:
                        last_line += "Float";
                        break;
                    case DriveParamDataType.UIntHex:
                        last_line += "HexaDec";
                        break;
                    case DriveParamDataType.UInt16id:
                        last_line += "IDN";
                        break;
                    case DriveParamDataType.UIntDec:
                        last_line += "UnsigDec";
                        break;
                    case DriveParamDataType.Text:
                        last_line += "Text";
                        break;
                    default:
                        return ErrorCodes.GenericError;
                }
                lines.Add(last_line);
            }
            catch (Exception exc)
            {
                Logger.LogException(exc);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }


        /// <summary>
        /// 'Write Access: Write protected'
        /// 'Write Access: PreOp SafeOp'
        /// </summary>
        protected virtual ErrorCodes Convert_Add_WriteAccess(DriveParameter parameter, List<string> lines,
            string pre_prop, string colon
            )
        {
            try
            {
                // need_add_space stays true until the first phase name is written, and each later
                // name then gets a leading space. PreOp|Cycle gives "PreOp Op", and
                // PreOp|SafeOp|Cycle gives "PreOp SafeOp Op".
                bool need_add_space = true;
                string last_line = pre_prop + "Write Access" + colon;
                //
                CommunicationPhases writeAccess = parameter.WriteAccess;
                // No write phase at all is written as "Write protected". A value with only other
                // bits set gives the label with nothing after it.
                if (writeAccess == CommunicationPhases.None)
                {
                    last_line += "Write protected";
                }
                else
                {
                    need_add_space = true;
                    if ((writeAccess & CommunicationPhases.PreOp) == CommunicationPhases.PreOp)
                    {
                        last_line += "PreOp";
                        need_add_space = false;
                    }
                    if ((writeAccess & CommunicationPhases.SafeOp) == CommunicationPhases.SafeOp)
                    {
                        if (!need_add_space)
                        {
                            last_line += " ";
                        }
                        need_add_space = false;
                        last_line += "SafeOp";
                    }
                    if ((writeAccess & CommunicationPhases.Cycle) == CommunicationPhases.Cycle)
                    {
                        if (!need_add_space)
                        {
                            last_line += " ";
                        }
                        need_add_space = false;
                        last_line += "Op";
                    }
                }
                //
                lines.Add(last_line);
            }
            catch (Exception exc)
            {
                Logger.LogException(exc);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }


        /// <summary>
        /// 'Startup list: -'
        /// 'Startup list: PreOp #0000'
        /// 'Startup list: SafeOp #0012'
        /// </summary>
        protected virtual ErrorCodes Convert_Add_Startuplist(DriveParameter parameter, List<string> lines,
            string pre_prop, string colon
            )
        {
            try
            {
                string last_line = pre_prop + "Startup list" + colon;
                //
                if (parameter.Startup == null || parameter.Startup.startup_phase == CommunicationPhases.None)
                {
                    last_line += "-";
                }
                else
                {
                    CommunicationPhases phase_f = parameter.Startup.startup_phase;
                    // Only PreOp and SafeOp are written, PreOp first if both bits are set; a
                    // Cycle-only phase fails.
                    if ((phase_f & CommunicationPhases.PreOp) == CommunicationPhases.PreOp)
                    {
                        last_line += "PreOp";
                    }
                    else if ((phase_f & CommunicationPhases.SafeOp) == CommunicationPhases.SafeOp)
                    {
                        last_line += "SafeOp";
                    }
                    else
                    {
                        return ErrorCodes.GenericError;
                    }
                    last_line += " #";
                    // Four digits with leading zeros, so 12 gives "#0012", the five-character form
                    // SetStartupProp parses.
                    last_line += parameter.Startup.startup_number.ToString("D4");
                }
                //
                lines.Add(last_line);
            }
            catch (Exception exc)
            {
                Logger.LogException(exc);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }


        /// <summary>
        /// 'Minimum: -'
        /// 'Minimum: 1234'
        /// </summary>
        protected virtual ErrorCodes Convert_Add_Minimum(DriveParameter parameter, List<string> lines,
            string pre_prop, string colon
            )
        {
            try
            {
                string last_line = pre_prop + "Minimum" + colon;
                //
                if (!parameter.HasMinimum)
                {
                    last_line += "-";
                }
                else
                {
                    // The value is appended by string concatenation, so its own ToString decides
                    // the text.
                    last_line += parameter.Minimum;
                }
                //
                lines.Add(last_line);
            }
            catch (Exception exc)
            {
                Logger.LogException(exc);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }


        /// <summary>
        /// 'Maximum: -'
        /// 'Maximum: 1234'
        /// </summary>
        protected virtual ErrorCodes Convert_Add_Maximum(DriveParameter parameter, List<string> lines,
            string pre_prop, string colon
            )
        {
            try
            {
                string last_line = pre_prop + "Maximum" + colon;
                //
                if (!parameter.HasMaximum)
                {
                    last_line += "-";
                }
                else
                {
                    last_line += parameter.Maximum;
                }
                //
                lines.Add(last_line);
            }
            catch (Exception exc)
            {
                Logger.LogException(exc);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }


        /// <summary>
        /// 'Attribute: 0x12345678'
        /// </summary>
        protected virtual ErrorCodes Convert_Add_Attribute(DriveParameter parameter, List<string> lines,
            string pre_prop, string colon
            )
        {
            try
            {
                string last_line = pre_prop + "Attribute" + colon;
                //
                last_line += "0x";
                // Eight uppercase hex digits, so 26 gives "0x0000001A".
                last_line += parameter.AttributeProp.Attribute.ToString("X8");
                //
                lines.Add(last_line);
            }
            catch (Exception exc)
            {
                Logger.LogException(exc);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }


        /// <summary>
        /// 'Unit: -'
        /// 'Unit: Nm'
        /// 'Unit: %'
        /// </summary>
        protected virtual ErrorCodes Convert_Add_Unit(DriveParameter parameter, List<string> lines,
            string pre_prop, string colon
            )
        {
            try
            {
                string last_line = pre_prop + "Unit" + colon;
                //
                if (!parameter.HasUnit)
                {
                    last_line += "-";
                }
                else
                {
                    last_line += parameter.Unit;
                }
                //
                lines.Add(last_line);
            }
            catch (Exception exc)
            {
                Logger.LogException(exc);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }


        /// <summary>
        /// 'Flags: 0x1234'
        /// </summary>
        protected virtual ErrorCodes Convert_Add_Flags(DriveParameter parameter, List<string> lines,
            string pre_prop, string colon
            )
        {
            try
            {
                // Flags exist only on the VELRETOR parameter class.
                VelretorDriveParameter velretor_parameter = parameter as VelretorDriveParameter;
                if (velretor_parameter == null)
                {
                    return ErrorCodes.GenericError;
                }
                //
                string last_line = pre_prop + "Flags" + colon;
                //
                last_line += "0x";
                // Four uppercase hex digits, so 6 gives "0x0006", six characters in all, which is
                // the length AddStringProp requires on reading.
                last_line += velretor_parameter.Flags.ToString("X4");
                //
                lines.Add(last_line);
            }
            catch (Exception exc)
            {
                Logger.LogException(exc);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }



        #endregion Параметры >>> запись в файл
    }
}
