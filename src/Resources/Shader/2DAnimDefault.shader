// The material that SpriteAnimationManager copies per texture: _MainTex times _Color, alpha-blended.
// Cull Off, since HandleMesh mirrors a frame by negating x, which flips the winding.
Shader "GameLogic/2DAnimDefault"
{
    Properties
    {
        _MainTex ("Texture", 2D) = "white" {}
        _Color ("Tint", Color) = (1,1,1,1)
    }
    SubShader
    {
        Tags { "Queue"="Transparent" "RenderType"="Transparent" "IgnoreProjector"="True" }
        Cull Off
        Lighting Off
        ZWrite Off
        Blend SrcAlpha OneMinusSrcAlpha
        Pass
        {
            SetTexture [_MainTex]
            {
                constantColor [_Color]
                combine texture * constant
            }
        }
    }
}
