/// <summary>
/// The four powerup kinds: Shield, Multipler, Resize and Police.
/// </summary>
public enum PowerupType{Shield,Multipler,Resize, Police};
