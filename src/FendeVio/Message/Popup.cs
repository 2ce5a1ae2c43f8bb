/*
 * Maps an Enum.Code result to the title, description and button label shown in a popup, and Id
 * returns the popup's fixed identifier.
 */
namespace FendeVio.Message
{
	public static class Popup
	{
		const string id = "Popup";
		public static string Id () { return id; }

		/// <summary>
		/// Only the two success codes get the success title, and every other code falls through to
		/// the error title.
		/// </summary>
		public static string Title( Enum.Code code )
		{
			switch ( code )
			{
				case Enum.Code.ActionRequestSuccess:
				case Enum.Code.CodeRequestSuccess:
					return "SUCCESS";

				default:
					return "ERROR";
			}
		}
		/// <summary>
		/// Any code without its own case shares the default fallback text.
		/// </summary>
		public static string Desc( Enum.Code code )
		{
			switch ( code )
			{
				case Enum.Code.InputFieldEmpty:
					return "กรอกรหัสไอเทม";

				case Enum.Code.ActionRequestSuccess:
				case Enum.Code.CodeRequestSuccess:
					return "ได้รับแล้ว ไอเทมส่งเข้ากล่องจดหมาย";

				case Enum.Code.ActionRequestNotValid:
					return "ไม่สามารถรับได้";
				case Enum.Code.ActionRequestAlreadyDone:
					return "ได้รับแล้ว";

				case Enum.Code.CodeRequestNotValid:
					return "คุณกรอกรหัสผิด";
				case Enum.Code.CodeRequestAlreadyDone:
					return "รหัสนี้มีการใช้แล้ว";

				default:
					return "มีบางอย่างผิดพลาด";
			}
		}
		/// <summary>
		/// Every code gets the same label through the lone default case.
		/// </summary>
		public static string ButtonText( Enum.Code code )
		{
			switch ( code )
			{
				default:
					return "ตกลง";
			}
		}
	}
}
