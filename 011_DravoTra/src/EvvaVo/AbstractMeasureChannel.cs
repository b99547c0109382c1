/*
 * Groups the signals of one channel under their measurement. Init must run first: it records the
 * owning measure and creates the signal list, and until then AddSignal returns NullPointer and
 * FindSignal returns null. AddSignal links each signal back to the channel and Clear detaches and
 * destroys every signal. SetVisibleAllSignals passes a visibility change to all signals, and each
 * signal raises its change event only where its value differs.
 */
using System;
using System.Collections.Generic;

namespace EvvaVo
{
    public class AbstractMeasureChannel
    {
        // список сигналов канала
        public AbstractTypedList<AbstractMeasureSignal> signalList;

        // измерение-владелец
        public AbstractMeasure measure;

        // номер канала
        public int chanNum;

        // ============================================================
        // конструктор по умолчанию
        public AbstractMeasureChannel()
        {
            chanNum = 0;
        }

        // ============================================================
        // задание значений полей
        // выбор типа сообщения
        public virtual ErrorCodes Init(AbstractMeasure measure)
        {
            if (measure == null)
            {
                return (ErrorCodes.NullPointer);
            }

            this.measure = measure;
            // Each call creates a fresh list in place of any previous one without clearing it, so
            // signals held by the old list get no DestroyData call.
            signalList = new AbstractTypedList<AbstractMeasureSignal>();
            if (signalList == null)
            {
                return (ErrorCodes.NullPointer);
            }

            return (ErrorCodes.NoError);

        } // Init

        // ============================================================
        // уничтожение данных
        public virtual void DestroyData()
        {
            Clear();

        } // DestroyData

        // ============================================================
        // очистка
        public virtual void Clear()
        {
            int pos = 0;
            AbstractMeasureSignal signal = null;

            if (signalList != null)
            {
                pos = signalList.GetCount() - 1;
                // Walks from the last index down, so removing the current signal cannot shift
                // signals not yet visited. Each signal is removed before its DestroyData empties
                // its points, and the final Clear drops any entries GetAt could not return.
                for (; pos >= 0; pos--)
                {
                    if (signalList.GetAt(pos, ref signal) == ErrorCodes.NoError && signal != null)
                    {
                        signalList.Remove(signal);
                        signal.DestroyData();
                    }
                }
                signalList.Clear();
            }

        } // Clear

        // добавление нового сигнала
        public virtual ErrorCodes AddSignal(AbstractMeasureSignal signal)
        {
            if (signal == null || signalList == null)
            {
                return (ErrorCodes.NullPointer);
            }
            // The back link is set even when Add then fails. GetMeasure on the signal uses this
            // link to find the measurement when the signal has no measure of its own.
            signal.channel = this;

            return (signalList.Add(signal));

        } // AddSignal

        // поиск сигнала по типу
        public virtual AbstractMeasureSignal FindSignal(SignalType type)
        {
            if (signalList == null)
            {
                return (null);
            }

            AbstractMeasureSignal signal = null;
            int cnt = signalList.GetCount();
            for (int ii = 0; ii < cnt; ii++)
            {
                // Returns the first signal of the given type in list order, so any later signal of
                // the same type is never found.
                if (signalList.GetAt(ii, ref signal) == ErrorCodes.NoError && signal != null && signal.type == type)
                {
                    return signal;
                }
            }

            return null;

        } // FindSignal

        // управление видимостью сигнала
        public virtual void SetVisibleAllSignals(
            Boolean areVisible)
        {
            if (signalList == null)
            {
                return;
            }

            AbstractMeasureSignal signal = null;
            int cnt = signalList.GetCount();
            for (int ii = 0; ii < cnt; ii++)
            {
                if (signalList.GetAt(ii, ref signal) == ErrorCodes.NoError && signal != null)
                {
                    // Goes through the Visible setter, so VisibleSignalChanged fires only for
                    // signals whose state actually changes.
                    signal.Visible = areVisible;
                }
            }

        } // SetVisibleAllSignals

    } // AbstractMeasureChannel
} // EvvaVo
