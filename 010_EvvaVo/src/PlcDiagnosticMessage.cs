/*
 * Immutable record of one PLC diagnostic message: the constructor stores its type, number and
 * text, and read-only properties return them, because no member changes the fields afterwards.
 */
using System;

namespace EvvaVo
{
    public class PlcDiagnosticMessage
    {
        public PlcDiagnosticMessage(PlcDiagnosticMessageType type, int number, string text)
        {
            _type = type;
            _number = number;
            _stText = text;
        }

        public PlcDiagnosticMessageType Type
        {
            get { return _type; }
        }

        public int Number
        {
            get { return _number; }
        }

        public string Text
        {
            get { return _stText; }
        }

        private PlcDiagnosticMessageType _type;
        private int _number;
        private string _stText;
    }
}
