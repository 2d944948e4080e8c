namespace PCWidget.Communication;

public enum MccsCommandResult
{
    /// <summary>
    /// Success is 0, so a default-initialised result reads as success.
    /// </summary>
    Success,
    Grayout,    // 読み取ってはいけない値
    NotChangeValue, // 値を変更しないコマンド
    CommunicationError,
    Canceled,   // 書き込むと問題ないが、変化するわけではないし取り消してよいもの(ホットキーの取り消しなど)
}
public enum MccsCommandType
{
    GET = 0x01,
    SET = 0x03,
    // MCCS names of the same opcodes, used by the capability tables
    GetVcpCodeValue = GET,
    NonContinuousSetVcpCodeValue = SET,
}
