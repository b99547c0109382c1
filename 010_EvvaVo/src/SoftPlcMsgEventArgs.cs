using System;

namespace EvvaVo
{
	/// <summary>
	/// Передача куда "вовне" текущей ситуации по обмену сообщениями между PC и софтовым мягким ПЛК.
	/// </summary>
	public class SoftPlcMsgEventArgs : EventArgs
	{
		/// <summary>
		/// Тип сообещния (обычно для диагностики детального выхода при обработки опкодом - либо событие, либо результат).
		/// </summary>
		public SoftPlcMsgTypes  msgType;

		/// <summary>
		/// Сообщение о текущем опкоде, для которого и дёрнут конкретный StartProcessingMessageEvent.
		/// </summary>
		public SoftPlcOpCodes   opcode;


		/// <summary>
		/// Инициализирует поля.
		/// </summary>
		public SoftPlcMsgEventArgs(SoftPlcMsgTypes msgType, SoftPlcOpCodes opcode)
		{
			// The message type and opcode are stored as public fields and are set only by this
			// constructor.
			this.msgType = msgType;
			this.opcode = opcode;
		}	// SoftPlcMsgEventArgs
	}	// public class SoftPlcMsgEventArgs: EventArgs
}


//	end of file
