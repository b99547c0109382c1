/*
 * Defines enums for eight integer widths, the active element kind, and cell positions from
 * VariableName 0 to Description 5.
 */
using System;
namespace DravoTra {
  /// <summary>
  /// Inside DravoTra this ValueType hides System.ValueType, since namespace members take precedence
  /// over names imported by using.
  /// </summary>
  enum ValueType { Byte, SByte, Int16, UInt16, Int32, UInt32, Int64, UInt64 }
  enum ActiveElement { Undefined, PlcVariable, PlcGroup, PlcVariableWithoutGroup }
  enum CellIndex { VariableName, Format, Type, Value, PreparedValue, Description }
}
