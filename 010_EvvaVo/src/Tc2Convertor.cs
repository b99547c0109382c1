/*
 * Reads a TC2 startup list line by line into Tc2DriveParameter objects held by a
 * Tc2DriveParameters collection. ConvertLineToParameterProp drives a small state machine kept in
 * _state: the first accepted line must contain the column header, each following non-empty line is
 * parsed into a parameter and added to the collection, and the first empty line ends the list.
 * ConvertState maps these TC2 states onto the base ConvertStates. OnLastLineProceeded decides
 * whether reaching the end of input counts as success.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Reflection.Emit;

namespace EvvaVo
{
    /// <summary>
    /// Класс, осуществляющий конвертирование файлов TC2 драйва
    /// </summary>
    public class Tc2Convertor : ConvertorBase
    {

        /// <summary>
        /// Column header that the first line must contain. Its five columns match the five fields
        /// that Tc2DriveParameter.ParseParamLine splits each data line into.
        /// </summary>
        public sealed class Tags
        {
            public const string DriveInfo_Header = "Transition;Protocol;Index;Data;Comment";

        }

        /// <summary>
        /// Состояние конвертера
        /// </summary>
        public enum Tc2ConvertStates
        {
            Init,
            TC2_Header,
            TC2_DriveParam,
            Convert_OK,
            Convert_Error,
        }
        protected Tc2ConvertStates _state;

        /// <summary>
        /// TC2_Header and TC2_DriveParam both count as Process for the base class; Convert_Error
        /// and any other value map to Convert_Error.
        /// </summary>
        protected override ConvertStates ConvertState
        {
            get
            {
                switch (this._state)
                {
                    case Tc2ConvertStates.Init:
                        return ConvertStates.Init;
                    case Tc2ConvertStates.TC2_Header:
                    case Tc2ConvertStates.TC2_DriveParam:
                        return ConvertStates.Process;
                    case Tc2ConvertStates.Convert_OK:
                        return ConvertStates.Convert_OK;
                    default:
                        return ConvertStates.Convert_Error;
                }
            }
        }

        protected DriveParametersFormat _out_format = DriveParametersFormat.NC;

        /// <summary>
        /// Конструктор
        /// </summary>
        public Tc2Convertor()
        {
            this._state = Tc2ConvertStates.Init;
        }


        /// <summary>
        /// Создание объекта параметров
        /// </summary>
        protected override DriveParameters CreateParameters()
        {
            // The collection type is fixed, because ConvertLineToParameterProp rejects any other
            // type.
            return new Tc2DriveParameters();
        }


        /// <summary>
        /// Stores the state. The parameters argument is passed so that an override can use it.
        /// </summary>
        protected virtual void SetConvertState(Tc2ConvertStates state, DriveParameters parameters)
        {
            _state = state;
        }

        public override ErrorCodes Convert(DriveParameters parameters, out List<string> lines)
        {
            lines = null;

            return ErrorCodes.GenericError;
        }

	    /// <summary>
        /// Конвертирует строку TC2 в параметр
        /// </summary>
        protected override ErrorCodes ConvertLineToParameterProp(DriveParameters parameters, ref DriveParameter parameter, string line)
        {
            // _param_id_helper is a base field and must be set. A collection of any type other
            // than Tc2DriveParameters is rejected with the same NullPointer code as a null one.
            if (null == this._param_id_helper || null == parameters)
            {
                return ErrorCodes.NullPointer;
            }

            if (!(parameters is Tc2DriveParameters))
            {
                return ErrorCodes.NullPointer;
            }

            if (null == line)
            {
                return ErrorCodes.NullPointer;
            }

            switch (_state)
            {
                case Tc2ConvertStates.Init:
                    // Only the header line is trimmed. A line without the header text leaves the
                    // state at Init and returns GenericError, so the next line is tested as a
                    // header again.
                    line = line.Trim();
                    if (line.Contains(Tags.DriveInfo_Header))
                    {
                        SetConvertState(Tc2ConvertStates.TC2_DriveParam, parameters);
                        return ErrorCodes.NoError;
                    }
                    else
                    {
                        return ErrorCodes.GenericError;
                    }
                case Tc2ConvertStates.TC2_DriveParam:
                    // An empty line ends the list. Data lines are not trimmed, so a line of spaces
                    // is parsed as a parameter instead of ending the list.
                    if (string.IsNullOrEmpty(line))
                    {
                        SetConvertState(Tc2ConvertStates.Convert_OK, parameters);
                        return ErrorCodes.NoError;
                    }
                    else
                    {
                        try
                        {
                            // Per line: create a parameter bound to the collection, remember it in
                            // _last_drive_parameter, keep the raw line, parse its fields, run both
                            // checks, then add it to the collection. The first failing step sets
                            // Convert_Error, and from then on every further line returns
                            // Error_unsuitable_state from the default branch.
                            parameter = new Tc2DriveParameter(parameters);
                            this._last_drive_parameter = parameter;
                            if (ErrorCodes.NoError != parameter.AddStringProp(line))
                            {
                                SetConvertState(Tc2ConvertStates.Convert_Error, parameters);
                                return ErrorCodes.GenericError;
                            }
                            if (ErrorCodes.NoError != ((Tc2DriveParameter)parameter).ParseParamLine(line))
                            {
                                SetConvertState(Tc2ConvertStates.Convert_Error, parameters);
                                return ErrorCodes.GenericError;
                            }

                            if (ErrorCodes.NoError != parameter.CheckProperties())
                            {
                                SetConvertState(Tc2ConvertStates.Convert_Error, parameters);
                                return ErrorCodes.GenericError;
                            }

                            if (ErrorCodes.NoError != parameter.CheckValues())
                            {
                                SetConvertState(Tc2ConvertStates.Convert_Error, parameters);
                                return ErrorCodes.GenericError;
                            }

                            if (ErrorCodes.NoError != parameters.AddDriveParameter(parameter))
                            {
                                SetConvertState(Tc2ConvertStates.Convert_Error, parameters);
                                return ErrorCodes.GenericError;
                            }
                        }
                        catch (Exception ex)
                        {
                            Logger.LogException(ex);
                            SetConvertState(Tc2ConvertStates.Convert_Error, parameters);
                            return ErrorCodes.GenericError;
                        }
                    }
                    return ErrorCodes.NoError;
                // Lines after the terminating empty line are accepted and ignored.
                case Tc2ConvertStates.Convert_OK:
                    return ErrorCodes.NoError;
                default:
                    return ErrorCodes.Error_unsuitable_state;
            }
        }

        protected override ErrorCodes OnLastLineProceeded(DriveParameters parameters)
        {
            // End of input counts as success while parameter lines are being read, or after the
            // empty terminator. In Init, when no header has been seen, or after an error, it
            // returns GenericError.
            switch (this._state)
            {
                case Tc2ConvertStates.TC2_DriveParam:
                    SetConvertState(Tc2ConvertStates.Convert_OK, parameters);
                    break;
                case Tc2ConvertStates.Convert_OK:
                    return ErrorCodes.NoError;
                default:
                    return ErrorCodes.GenericError;
            }


            return ErrorCodes.NoError;
        }
    }
}
