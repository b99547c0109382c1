/*
 * Presents two probe-correction variables to a property grid through ComponentModel attributes,
 * and keeps the MachParamData passed to its constructor in a private field.
 */
using System;

using System.ComponentModel;

namespace EvvaVo
{
    /// <summary>
    /// RefreshProperties.All makes a designer grid re-read every property after any one of them is
    /// edited.
    /// </summary>
    [TypeConverter(typeof(PropertySorter)), RefreshProperties(RefreshProperties.All)]
    public class EnvironmentValuesMachParamHolder
    {
        #region field

        private MachParamData _MachParamData;
        #endregion

        public EnvironmentValuesMachParamHolder(MachParamData MachParamData)
        {
            _MachParamData = MachParamData;
        }

        public virtual void Reset()
        {
        }

        [DisplayName("Переменная #501 (мкм)")]
        [Description("Коррекция щупа, мкм.")]
        [PropertyOrder(1)]
        public UInt32 var_501
        {
            get { return 101; }
            set { }
        }

        [DisplayName("Переменная #502 (мкм)")]
        [Description("Коррекция щупа, мкм.")]
        [PropertyOrder(2)]
        public UInt32 var_502
        {
            get { return 102; }
            set { }
        }

        /// <summary>
        /// This caption is the object's text form, which a grid shows when the holder appears as a
        /// nested value.
        /// </summary>
        public override string ToString()
        {
            return "Системные переменные процесса ЧПУ (только чтение и сброс)";
        }
    }
}
