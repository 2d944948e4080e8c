/*
 * Holds a mouse's profile-function element and key settings on top of KeyboardMouseProfile.
 * Setters route through the base SetProfileProperty. Equality combines the base check with an
 * element comparison and an ordered sequence comparison. SetParam copies only the part of another
 * profile that a packet's low byte addresses.
 */
using PCWidget.Communication;
using static PCWidget.Communication.MouseParam;
using System.Linq;
using System.Text.Json.Serialization;

namespace PCWidget.Model;

/// <summary>
/// マウスプロファイル
/// </summary>
public class MouseProfile : KeyboardMouseProfile, System.IEquatable<MouseProfile>
{
    /// <summary>
    /// プロファイル機能選択
    /// </summary>
    private ProfileFunctionElement profileFunction;

    /// <summary>
    /// キー情報設定
    /// </summary>
    private KeyInformations keyAssignSettings;

    /// <summary>
    /// プロファイル機能選択
    /// </summary>
    public ProfileFunctionElement ProfileFunction
    {
        get
        {
            return this.profileFunction;
        }

        set
        {
            this.SetProfileProperty<ProfileFunctionElement>(ref this.profileFunction, value, nameof(ProfileFunction));
        }
    }

    /// <summary>
    /// キー情報設定
    /// </summary>
    public KeyInformations KeyAssignSettings
    {
        get
        {
            return this.keyAssignSettings;
        }

        set
        {
            this.SetProfileProperty<KeyInformations>(ref this.keyAssignSettings, value, nameof(KeyAssignSettings));
        }
    }

    /// <summary>
    /// Both members start non-null, so Equals and SetParam can dereference them on this instance
    /// without checks.
    /// </summary>
    public MouseProfile()
    {
        this.profileFunction = new ProfileFunctionElement();
        this.keyAssignSettings = new KeyInformations();
    }

    public override bool Equals(KeyboardMouseProfile? other)
    {
        // The as-cast turns any non-mouse profile into null before the typed overload runs.
        return this.Equals(other as MouseProfile);
    }

    public bool Equals(MouseProfile? other)
    {
        // SequenceEqual compares key settings in order, so the same entries in a different order
        // are unequal.
        return base.Equals(other)
            && this.ProfileFunction.Equals(other.ProfileFunction)
            && this.KeyAssignSettings.SequenceEqual(other.KeyAssignSettings);
    }

    public void SetParam(KeyboardMousePacket packet, MouseProfile source)
    {
        // Low byte 0 copies the profile function. Bytes 1 and 2 both copy key settings and pass
        // the packet on. Any other value changes nothing.
        switch (packet.Packet.LowByte)
        {
            case 0: // プロファイルファンクション
                this.ProfileFunction.SetParam(source.ProfileFunction);
                break;
            case 1: // ボタンごとの設定
            case 2:
                this.KeyAssignSettings.SetParam(source.KeyAssignSettings, packet);
                break;
        }
    }
}
