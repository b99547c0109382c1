/*
 * Wraps one channel synchronous variable, chosen by index, as an editable Value:
 * ChanIntSyncVarHolder holds an Int64 and ChanDblSyncVarHolder holds a double. Each reads the
 * variable once from the channel in its constructor and afterwards serves that cached copy.
 * Writing Value sends the number to the channel, and only a zero result updates the cache and
 * calls the update delegate.
 */
using System;
using System.Linq;
using System.ComponentModel;

namespace EvvaVo {
    [TypeConverter(typeof(PropertySorter))]
    [RefreshProperties(RefreshProperties.All)]
    public class ChanIntSyncVarHolder {
        protected AbstractChannel _channel;
        protected int _index;         
        protected Int64 _int_val;
        /// <summary>
        /// Optional callback run after each cache update; it may be null.
        /// </summary>
        protected DlgVoid _dlg_update;

        public ChanIntSyncVarHolder(AbstractChannel channel, int index, DlgVoid dlg_update) {
            _dlg_update = dlg_update;
            _channel = channel;
            _index = index;
            // With a null channel nothing is read, so Value stays 0 and every later write is
            // ignored.
            if (_channel != null) {
                _channel.GetChanIntSyncVar(_index, ref _int_val);
            }
        }

        [DisplayName("Значение")]
        [Description("Значение переменной.")]
        [PropertyOrder(1)]
        public Int64 Value {
            // Returns the cached copy; the channel is not read again here.
            get {
                return _int_val;
            }
            set {
                if (_channel == null) return;
                Int64 val = value;
                // The number is passed by ref, so on success the cache takes whatever val holds
                // after the call; any nonzero result leaves the cache and the delegate untouched.
                UInt32 res = (UInt32)_channel.SetChanIntSyncVar(_index, ref val);
                if (res == 0) InternalSetValue(val);
            }
        }

        public virtual void InternalSetValue(Int64 val) {
            _int_val = val;
            if (_dlg_update != null) _dlg_update();
        }

        /// <summary>
        /// Index 5 holding 42 gives "#I5 = 42".
        /// </summary>
        public override string ToString() {
            return "#I" + _index.ToString() + " = " + this.Value.ToString();
        }
    }

    /// <summary>
    /// Same read-once, write-through pattern as ChanIntSyncVarHolder, for a double; ToString gives
    /// e.g. "#D3 = 1.5", with the number formatted by the current culture.
    /// </summary>
    [TypeConverter(typeof(PropertySorter))]
    [RefreshProperties(RefreshProperties.All)]
    public class ChanDblSyncVarHolder {
        protected AbstractChannel _channel;
        protected int _index;
        protected double _dbl_val;
        protected DlgVoid _dlg_update;

        public ChanDblSyncVarHolder(AbstractChannel channel, int index, DlgVoid dlg_update) {
            _dlg_update = dlg_update;
            _channel = channel;
            _index = index;
            if (_channel != null) {
                _channel.GetChanDblSyncVar(_index, ref _dbl_val);
            }
        }

        [DisplayName("Значение")]
        [Description("Значение переменной.")]
        [PropertyOrder(1)]
        public double Value {
            get {
                return _dbl_val;
            }
            set {
                if (_channel == null) return;
                double val = value;
                UInt32 res = (UInt32)_channel.SetChanDblSyncVar(_index, ref val);
                if (res == 0) InternalSetValue(val);
            }
        }

        public virtual void InternalSetValue(double val) {
            _dbl_val = val;
            if (_dlg_update != null) _dlg_update();
        }

        public override string ToString() {
            return "#D" + _index.ToString() + " = " + this.Value.ToString();
        }
    }
}
