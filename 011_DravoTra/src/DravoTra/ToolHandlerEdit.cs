/*
 * Three editable views sit over tool data. ToolHandlerEdit holds one ToolParam_t and checks each
 * property write against fixed ranges, a list of groups or the tool table before it stores the
 * value and raises eventOnToolHandlerChanged. ToolValueHandler holds one named value and its
 * correction, loaded by SetTool, and flags chosen at construction can block writes to either one.
 * ToolEffect holds three texts set together by SetToolEffectDescrp. A write that fails its check
 * returns without a change and raises no event, and callers read the edited record back through
 * GetTool.
 */
using EvvaVo;
using PcNcTerminalCommon;
using System;
using System.Text;
using System.ComponentModel;
using System.Windows.Forms.Design;
using System.Drawing.Design;

namespace DravoTra
{
    /// <summary>
    /// Before PosCount is written, _toolTableHandler and _tool_index must be set by the caller,
    /// because that setter asks the table whether the new count fits.
    /// </summary>
    public class ToolHandlerEdit
    {
        /// <summary>
        /// Starts at 1 and is kept within 1 to 4 by SetCuttingEdgeNumber, and EdgeNum only reads
        /// it.
        /// </summary>
        private int _CuttingEdgeNumber;
        public ToolParam_t _ToolParam;
        public ToolTableHandler _toolTableHandler;
        /// <summary>
        /// Accepts only the seven listed groups. Any other number, such as an int cast to
        /// ToolGroupType that matches no listed member, gives false, so the ToolGroup setter
        /// ignores it.
        /// </summary>
        private bool ToolGroupCheck(UInt32 value)
        {
            switch (value)
            {
                case (UInt32)ToolGroupType.ProbeTools: return true;
                case (UInt32)ToolGroupType.MillingCutters: return true;
                case (UInt32)ToolGroupType.TurningTools: return true;
                case (UInt32)ToolGroupType.Mill: return true;
                case (UInt32)ToolGroupType.Null: return true;
                case (UInt32)ToolGroupType.Drills: return true;
                case (UInt32)ToolGroupType.SpecialTools: return true;
                default: return false;
            }
        }
        public ToolHandlerEdit(ToolParam_t tool)
        {
            _ToolParam = tool;
            _CuttingEdgeNumber = 1;
        }

        public void SetCuttingEdgeNumber(int num)
        {
            // An out-of-range number leaves the current edge unchanged. For example, 0 or 5 keeps
            // the previous value.
            if (num < 1) return;
            if (num > 4) return;
            _CuttingEdgeNumber = num;
        }

        public void SetTool(ref ToolParam_t tool)
        {
            _ToolParam = tool;
        }

        public ToolParam_t GetTool(ref ToolParam_t tool)
        {
            tool = _ToolParam;
            return _ToolParam;
        }

        /// <summary>
        /// Starts at -1 and is passed to IsPoscountAllowed together with the tool's container when
        /// PosCount is set.
        /// </summary>
        public int _tool_index = -1;
        public delegate void ToolHandlerChanged();

        public event ToolHandlerChanged eventOnToolHandlerChanged;

        [DisplayName("Номер инструмента")]
        public Int16 ToolNum
        {
            get
            {
                return _ToolParam.tool_number;
            }
            set
            {
                // The number must lie between 0 and 256 inclusive, so 257 is dropped without
                // raising the event.
                if (value < 0) return;
                if (value > 256) return;
                _ToolParam.tool_number = value;
                if (eventOnToolHandlerChanged != null) eventOnToolHandlerChanged();
            }
        }

        [DisplayName("Имя инструмента")]
        public string ToolName
        {
            get
            {
                // A missing name buffer reads as an empty string.
                if (_ToolParam.tool_name == null) return "";
                return TextUtilites.GetUnicodeString(_ToolParam.tool_name);
            }
            set
            {
                // The buffer must exist and hold at least 30 bytes, otherwise the name stays as it
                // was and no event is raised.
                if (_ToolParam.tool_name == null) return;
                if (_ToolParam.tool_name.Length < 30) return;
                // Clearing all 30 bytes first means a shorter new name leaves no tail of the old
                // one. A null value ends with a blank name and still raises the event.
                for (int c = 0; c < 30; c++) _ToolParam.tool_name[c] = 0;
                if (value != null)
                {
                    Byte[] u = Encoding.Unicode.GetBytes(value);
                    if (u == null) return;
                    int len = u.Length;
                    // UTF-16 text gives 2 bytes per character, so at most 28 bytes are copied and
                    // bytes 28 and 29 stay zero. For example, 20 characters give 40 bytes, which
                    // are cut to 28, so only the first 14 whole characters are kept.
                    if (len > 28) len = 28;
                    Array.Copy(u, _ToolParam.tool_name, len);
                }
                if (eventOnToolHandlerChanged != null) eventOnToolHandlerChanged();
            }
        }

        [DisplayName("Группа инструмента"), TypeConverter(typeof(EvvaVo.EnumTypeConverter))]
        public ToolGroupType ToolGroup
        {
            get
            {
                return _ToolParam.tool_group;
            }
            set
            {
                if (!ToolGroupCheck((uint)value))  return;
                _ToolParam.tool_group = value;
                if (eventOnToolHandlerChanged != null) eventOnToolHandlerChanged();
            }
        }

        [DisplayName("Количество режущих кромок")]
        public byte EdgeCount
        {
            get
            {
                return _ToolParam.cutting_edge_count;
            }
            set
            {
                if (value < 1) return;
                if (value > 4) return;
                _ToolParam.cutting_edge_count = value;
                // Every edge is cleared before the first value ones are set. For example, a count
                // of 3 makes edges 0, 1 and 2 active and edge 3 inactive, and cutting_edge must
                // hold at least 4 entries.
                for (int c = 0; c < 4; c++) _ToolParam.cutting_edge[c].active = 0;
                for (int c = 0; c < value; c++) _ToolParam.cutting_edge[c].active = 1;

                if (eventOnToolHandlerChanged != null) eventOnToolHandlerChanged();
            }
        }

        [DisplayName("Количество позиций")]
        public byte PosCount
        {
            get
            {
                return _ToolParam.tool_pos_count;
            }
            set
            {
                // The tool table decides whether this count fits the container at this index, and
                // a refusal keeps the old count.
                if (!_toolTableHandler.IsPoscountAllowed(value, _ToolParam.tool_container, _tool_index)) return;
                _ToolParam.tool_pos_count = value;
                if (eventOnToolHandlerChanged != null) eventOnToolHandlerChanged();
            }
        }

        [DisplayName("Номер режущей кромки")]
        public int EdgeNum
        {
            get
            {
                return _CuttingEdgeNumber;
            }
        }
    }

    /// <summary>
    /// Each instance shows one tool value with its display name, unit and correction. The
    /// constructor flags decide whether the value or the correction can be edited.
    /// </summary>
    public class ToolValueHandler
    {
        ToolParam_t _ToolParam;
        string _ValueName;
        string _ValueRName;
        string _ValueUnit;
        protected float _ToolValue;
        private float _CorrectionValue;
        UInt32 _CuttingEdgeNum;
        private bool _CorrectionOnly;
        private bool _NoCorrection;

        public delegate void ToolValueHandlerChanged();
        public event ToolValueHandlerChanged eventOnToolValueHandlerChanged;

        public ToolValueHandler(bool correctionOnly = false, bool noCorrection = false)
        {
            _CorrectionOnly = correctionOnly;
            _NoCorrection = noCorrection;
        }

        /// <summary>
        /// The floats are copied when SetTool runs, so later edits here do not reach the caller's
        /// variables through the ref parameters. Callers read the results with GetValue and
        /// Correction. Loading the values raises no event.
        /// </summary>
        public void SetTool(ref ToolParam_t tool, UInt32 cuttingedgenum, string str, string strR, ref float value, ref float correctionValue, string unit)
        {
            _ToolParam = tool;
            _CuttingEdgeNum = cuttingedgenum;
            _ValueName = str;
            _ToolValue = value;
            _ValueRName = strR;
            _ValueUnit = unit;
            _CorrectionValue = correctionValue;
        }

        public ToolParam_t GetTool()
        {
            return _ToolParam;
        }

        public float GetValue()
        {
            return _ToolValue;
        }

        [DisplayName("Название параметра")]
        public string ValueRName
        {
            get
            {
                return _ValueRName;
            }
            set
            {

            }
        }

        [DisplayName("Параметр")]
        public string ValueName
        {
            get
            {
                return _ValueName;
            }
            set
            {

            }
        }

        [DisplayName("Значение"), TypeConverter(typeof(PcNcTerminalCommon.DoubleCheckConverter))]
        public float ToolValue
        {
            get
            {
                return _ToolValue;
            }
            set
            {
                // A handler made with correctionOnly keeps its loaded value, and only the
                // correction can change.
                if (_CorrectionOnly) return;
                _ToolValue = value;
                if (this.eventOnToolValueHandlerChanged != null) this.eventOnToolValueHandlerChanged();
            }
        }

        [DisplayName("Единица измерения")]
        public string ToolUnit
        {
            get
            {
                return _ValueUnit;
            }
            set
            {

            }
        }

        [DisplayName("Коррекция"), TypeConverter(typeof(PcNcTerminalCommon.DoubleCheckConverter))]
        public float Correction
        {
            get
            {
                // With noCorrection set, the correction always reads as 0, whatever SetTool
                // stored.
                if (!_NoCorrection)
                    return _CorrectionValue;
                else
                    return 0.0f;
            }
            set
            {
                // Writes are dropped in the same case, so the stored correction and the 0 that is
                // shown stay apart.
                if (_NoCorrection) return;
                _CorrectionValue = value;
                if (this.eventOnToolValueHandlerChanged != null) this.eventOnToolValueHandlerChanged();
            }
        }
    }

    /// <summary>
    /// Holds one text for each of the names G17, G18 and G19, and all three are replaced together
    /// by SetToolEffectDescrp.
    /// </summary>
    public class ToolEffect
    {
        String _G17;
        String _G18;
        String _G19;

        /// <summary>
        /// All three texts are replaced in a single call, and the property setters leave them
        /// unchanged.
        /// </summary>
        public void SetToolEffectDescrp(String g17, String g18, String g19)
        {
            _G17 = g17;
            _G18 = g18;
            _G19 = g19;
        }

        public ToolEffect()
        {

        }

        [DisplayName("G17")]
        public String G17
        {
            get
            {
                return _G17;
            }
            set
            {

            }
        }

        [DisplayName("G18")]
        public String G18
        {
            get
            {
                return _G18;
            }
            set
            {

            }
        }

        [DisplayName("G19")]
        public String G19
        {
            get
            {
                return _G19;
            }
            set
            {

            }
        }
    };
}
