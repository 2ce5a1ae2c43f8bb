using UnityEngine;

/// <summary>
/// Struct which contains the error data of the login failure actions
/// 로그인,캐시 그리고 결제 처리에 대한 결과 정보를 담고 있는 구조체 
/// </summary>
public struct stPublisherError
{
	/// <summary>
	/// String retaining the publisher information
	/// 퍼블리셔의 구별을 위한 문자열
	/// </summary>
	public ePublisherType PUBLISHER;
	/// <summary>
	/// ErrorCode - 에러코드
	/// </summary>
	public int		ErrorCode;
	/// <summary>
	/// Error Message - 에러 메시지
	/// </summary>
	public string	Message;
}
