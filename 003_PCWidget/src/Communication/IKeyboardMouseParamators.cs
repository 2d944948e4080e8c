/*
 * Read-only view of a PROFILE, a PID and a colour byte.
 */
namespace PCWidget.Communication;

public interface IKeyboardMouseParamators
{
    PROFILE Profile { get; }
    PID Pid { get; }
    byte Color { get; }
}
