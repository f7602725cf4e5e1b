/// <summary>
/// The store or channel build the game is made for (Config.Target). None is a plain build.
/// </summary>
public enum PlatformTarget
{
    None,
    AppStore,
    Tencent,
    BelraVel,
    BelraVelMi,
    BelraVelQihoo360,
    BelraVelUC,
    BelraVelBaidu,
    BelraVelOppo,
    BelraVelWanDouJia,
    BelraVelLenovo,
    BelraVelAnzhi,
    BelraVelMuZhiWan,
    BelraVelDownjoy,
    ITools,
    PP,
    XY,
    KY,
    I4,
    DownjoyIos,
    Baidu91,
}
