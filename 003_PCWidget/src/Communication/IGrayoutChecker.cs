/*
 * IsGrayout answers, from an MccsCommand and a set low byte, whether it is grayed out.
 */
namespace PCWidget.Communication;

interface IGrayoutChecker
{
    Boolean IsGrayout(MccsCommand command, byte setLowByte);
}
