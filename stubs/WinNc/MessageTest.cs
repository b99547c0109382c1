using System;
using System.IO;
using System.Text;
using System.Threading;
using EvvaVo;

namespace WinNc
{
	/// <summary>
	/// The message test (RunTest, TestData_t): set and clear, or pulse, a message of the given number
	/// and type, count after count, one step every timeout (at least a millisecond): a set and its
	/// clear are two steps, a pulse one. Each message goes out to every client as an EWI message of
	/// channel 0. A run ends after its count or on a command of kind None (a set message is cleared
	/// then); other test kinds (drive tests, measurements) are refused.
	/// </summary>
	partial class Kernel
	{
		const string TestMessageText = "Message test";

		/// <summary>
		/// The test as given; its kind is None when none runs.
		/// </summary>
		TestData_t test = Zeros<TestData_t>();
		/// <summary>
		/// The counts done, and the time of the message set and not yet cleared (0: none).
		/// </summary>
		uint testDone;
		uint testSetTime;
		uint ewiCounter;
		Timer testTimer;

		/// <summary>
		/// A command starts (or with kind None stops) the test and answers it as given; a get
		/// answers the test with the counts done in msg_count, its kind None when none runs. Both as
		/// count + the struct's bytes.
		/// </summary>
		ErrorCodes MessageTest(NcRequestKind kind, byte[] data, BinaryWriter w)
		{
			TestData_t answer = Zeros<TestData_t>();
			if (kind == NcRequestKind.Command)
			{
				MarshalHelper.ByteArrayToStruct(data, 0, ref answer);
				if (answer.test_kind != TestKinds.None && answer.test_kind != TestKinds.SetClearMessages && answer.test_kind != TestKinds.PulseMessages)
					return ErrorCodes.Error_not_implemented;
				StopTest();
				if (answer.test_kind != TestKinds.None)
				{
					test = answer;
					testDone = 0;
					int period = (int)Math.Max(1, Math.Min(test.msg_timeout_ms, int.MaxValue));
					testTimer = new Timer(s => { lock (this) TestStep(); }, null, period, period);
				}
			}
			else
			{
				MarshalHelper.ByteArrayToStruct(Bytes(test), 0, ref answer);
				answer.msg_count = testDone;
			}
			WriteBlob(w, answer);
			return ErrorCodes.NoError;
		}

		void TestStep()
		{
			if (test.test_kind == TestKinds.None)
				return;
			uint now;
			TimeUtilites.DateTimeToUnixTime(DateTime.UtcNow, out now);
			if (test.test_kind == TestKinds.PulseMessages)
				SendEwi(EwiKinds.Pulse, now, 0);
			else if (testSetTime == 0)
			{
				testSetTime = now;
				SendEwi(EwiKinds.Set, now, 0);
				return;
			}
			else
			{
				SendEwi(EwiKinds.Clear, testSetTime, now);
				testSetTime = 0;
			}
			if (++testDone >= test.msg_count)
				StopTest();
		}

		void StopTest()
		{
			if (testTimer != null)
				testTimer.Dispose();
			testTimer = null;
			if (testSetTime != 0)
			{
				uint now;
				TimeUtilites.DateTimeToUnixTime(DateTime.UtcNow, out now);
				SendEwi(EwiKinds.Clear, testSetTime, now);
				testSetTime = 0;
			}
			test.test_kind = TestKinds.None;
		}

		/// <summary>
		/// The EWI message: u16 message type, u16 text length, u16 EWI type, u16 kind, u16 channel,
		/// i32 number, u32 time (of the set, which a clear names), i32 data, u16 extra data kind,
		/// 64 bytes of extra data (a clear's time in the last four), u32 counter, the text (UTF-16).
		/// </summary>
		void SendEwi(EwiKinds kind, uint time, uint clearTime)
		{
			byte[] text = Encoding.Unicode.GetBytes(TestMessageText);
			MemoryStream p = new MemoryStream();
			BinaryWriter pw = new BinaryWriter(p);
			pw.Write((ushort)NcServerMessageType.Ewi);
			pw.Write((ushort)text.Length);
			pw.Write((ushort)test.msg_type);
			pw.Write((ushort)kind);
			pw.Write((ushort)0);
			pw.Write((int)test.msg_number);
			pw.Write(time);
			pw.Write(0);
			pw.Write((ushort)EwiExDataKind.Null);
			pw.Write(new byte[60]);
			pw.Write(clearTime);
			pw.Write(++ewiCounter);
			pw.Write(text);
			SendAsync(NcObjectType.Server, p.ToArray());
		}
	}
}
