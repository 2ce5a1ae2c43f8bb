/// <summary>
/// Values are positions 0 to 13, EventDate first and Etc last; reordering changes every later
/// value.
/// </summary>
public enum eConnectLogColumn
{
    // 이벤트 시간	
    // 로그 유형(로그인, 로그아웃, 회원 탈퇴, 신규 가입) 
    // 회원번호(회원번호제, 회원증번호)
    // 접속 단말정보	
    // 단말타입	
    // 유저닉네임	
    // 계정레벨	
    // 획득 메인 캐릭터의 이름	
    // 획득 메인 캐릭터의 레벨	
    // 획득 메인 캐릭터의 레벨경험치	
    // 보유 크리스탈	
    // 보유 루비	
    // 보유 활동력	
    // 기타
    EventDate,          
    LogType,            
    PlayerKey,          
    Device,             
    DeviceType,         
    NickName,          
    AccLevel,       
    HeroName,           
    HeroLevel,          
    HeroLevelExp,      
    TotalCrystal,      
    TotalGold,         
    TotalAP,
    Etc                 
}
