using UnityEngine;

// 메세지 박스용 데이터 담아둘 구조체
public struct stMessageBoxDataInfo
{
	// 제목
	public string strTitle;

	// 내용
	public string strText;

	// 확인 클릭했을때 콜백 함수를 받을 타겟 오브젝트
	public MonoBehaviour target;

	// 확인 클릭했을때 콜백 받을 함수 명
	public string strOKMethod;

	// 취소 클릭했을때 콜백 받을 함수 명
	public string strCancelMethod;

	// 확인 클릭했을때 처리해야할 함수 대리자
	public System.Action OkFunction;

	// 취소 클릭했을때 처리해야할 함수 대리자
	public System.Action CancelFunction;
		
	// ESC 클릭시 확인과 같은 CallBack을 호출할때 사용
	public ESCFunction escCallBack;
}
