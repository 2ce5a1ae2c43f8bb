/// <summary>
/// Four members numbered 0 to 3; the last three differ only by Fire, Water, Nature.
/// </summary>
public enum eMasterGaugeString
{
    Ui_Flow_Etc_Bar_f_a = 0,
    Ui_All_MasterStoneBar_Fire,
    Ui_All_MasterStoneBar_Water,
    Ui_All_MasterStoneBar_Nature
}
