// Stand-ins for four components of the 2DxFX shader-effect package. The game only switches them on
// and off, so each is an empty Behaviour.
using UnityEngine;

public class _2dxFX_BurningFX : Behaviour
{
}

public class _2dxFX_4Gradients : Behaviour
{
}

public class _2dxFX_ColorRGB : Behaviour
{
}

public class _2dxFX_Color : Behaviour
{
}
