/// <summary>
/// Texture property names as enum members, plus an enum with four matrix update modes.
/// </summary>
public enum RFX1_TextureShaderProperties
{
    _MainTex,
    _DistortTex,
    _Mask,
    _Cutout,
    _CutoutTex,
    _Bump,
    _BumpTex,
    _EmissionTex,
}
public enum MatrixUpdateMode {NoOffset, LocalOffset, AnimatedWorldPosition, DirectTransformReference}
