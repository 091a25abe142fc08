/// <summary>
/// The Facebook request an answer of BPFacebook belongs to.
/// </summary>
public enum FacebookAction {
    Login,
    PostScreenShot,
    InviteFriend
}
