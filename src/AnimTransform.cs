/*
 * Animates a GameObject's local position, scale, Euler rotation and alpha through ten
 * AnimatedFloat channels. Start seeds each channel from the current transform or color and, unless
 * a behavior was already given, builds one from the matching inspector preset. Every Update
 * advances all channels by the frame time. The change callbacks handed to the channels only raise
 * a per-group flag, and each flagged group is then written back once and cleared. Alpha goes to a
 * UI Graphic when the object has one, otherwise to its Renderer's material color.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using com.bravavel.Animation;

/// <summary>
/// This class provide a parameterized animation of the Game Objects.
/// </summary>
/// 
[Serializable]
public class AnimateValue
{
	/// <summary>
	/// When false, GetPresetBehavior returns null before reading any other field, so the preset
	/// leaves the channel unanimated.
	/// </summary>
	public bool animate;
    /// <summary>
    /// Sine picks the Sine behavior and overrides loop, yoyo and easeType; any other value yields a
    /// tween.
    /// </summary>
    public BehaviorType behavior;

    /// <summary>
    /// Absolute values, or offsets added to the channel's seeded value when relative is set:
    /// relative with startVal 0 and endVal 10 on an x seeded to 5 gives a range of 5 to 15.
    /// </summary>
    public float startVal = 0;
    public float endVal   = 0;
    /// <summary>
    /// Passed as the third argument of each behavior, the slot AnimatedFloat fills with seconds;
    /// for Sine it is the time of one sweep from start to end.
    /// </summary>
    public float speed    = 1.0f;

    /// <summary>
    /// Read by Sine and RepeatTween only; for Sine, 0 means it never completes.
    /// </summary>
    public float cycles = 0;
    /// <summary>
    /// Phase shift in seconds, read only by Sine.
    /// </summary>
    public float offset = 0;

    /// <summary>
    /// Either flag selects RepeatTween instead of a one-shot Tween; yoyo is also passed to it.
    /// </summary>
    public bool loop   = false;
    public bool yoyo  = false;
    public bool relative;

    /// <summary>
    /// Turned into a function by GetEaseFunction; Sine ignores it.
    /// </summary>
    public EaseType easeType;   
}


[Serializable]
public class AnimateVector3
{
    public AnimateValue x = new AnimateValue();
    public AnimateValue y = new AnimateValue();
    public AnimateValue z = new AnimateValue();
}


public class AnimTransform : MonoBehaviour 
{	
    public AnimateVector3 m_position = new AnimateVector3();
    public AnimateVector3 m_scale    = new AnimateVector3();
    public AnimateVector3 m_rotation = new AnimateVector3();    
    public AnimateValue   m_alpha    = new AnimateValue();

	/// <summary>
	/// Live channels that other scripts may set or give behaviors; a behavior already present when
	/// Start runs is kept and that channel's preset is skipped.
	/// </summary>
	public AnimatedFloat x;
	public AnimatedFloat y;
	public AnimatedFloat z;

	public AnimatedFloat scaleX;
	public AnimatedFloat scaleY;
	public AnimatedFloat scaleZ;

	public AnimatedFloat rotationX;
	public AnimatedFloat rotationY;
	public AnimatedFloat rotationZ;	

	public AnimatedFloat alpha;
	
	/// <summary>
	/// Set by the channel callbacks and cleared in Update after writing, so a group is written at
	/// most once per frame however many of its axes changed.
	/// </summary>
	private bool _positionChanged;
	private bool _scaleChanged;
	private bool _rotationChanged;
	private bool _alphaChanged;
	
	/// <summary>
	/// Targets for alpha; the Graphic takes precedence, and with neither found alpha is never
	/// written.
	/// </summary>
	private Graphic  _attachedGraphic;
	private Renderer _attachedRenderer;
		
	/// <summary>
	/// Scale and alpha start at 1, so Start reads the transform's scale or the current alpha only
	/// if a script has set the channel to 0 first; position and rotation start at 0 and are seeded.
	/// </summary>
	public AnimTransform()
	{
		x = new AnimatedFloat(0, onPositionChanged);
		y = new AnimatedFloat(0, onPositionChanged);
		z = new AnimatedFloat(0, onPositionChanged);
		scaleX = new AnimatedFloat(1, onScaleChanged);
		scaleY = new AnimatedFloat(1, onScaleChanged);
		scaleZ = new AnimatedFloat(1, onScaleChanged);
		rotationX = new AnimatedFloat(0, onRotationChanged);
		rotationY = new AnimatedFloat(0, onRotationChanged);
		rotationZ = new AnimatedFloat(0, onRotationChanged);
		alpha = new AnimatedFloat(1, onAlphaChanged);		 		
	}  	

	public void Start()
	{
	    // A 0 value is seeded from the transform. The value must be set before the behavior,
	    // because assigning the value clears any behavior and a relative preset reads this value;
	    // a channel already given a behavior is not assigned, so that behavior stays.
	    if(x.behavior == null) x.@_      = x.@_      == 0 ? transform.localPosition.x : x.@_;
	    // A null result leaves the channel static; a non-null behavior goes through the setter,
	    // which calls update(0) and so moves the channel to the behavior's first value at once.
	    x.behavior= x.behavior== null?  GetPresetBehavior(m_position.x, x.@_) : x.behavior;
	    if(y.behavior == null) y.@_      = y.@_       == 0 ? transform.localPosition.y : y.@_;
	    y.behavior = y.behavior == null?  GetPresetBehavior(m_position.y, y.@_) : y.behavior;
	    if(z.behavior == null) z.@_      = z.@_       == 0 ? transform.localPosition.z : z.@_;
	    z.behavior= z.behavior == null?  GetPresetBehavior(m_position.z, z.@_) : z.behavior;
	    
	    if(scaleX.behavior == null) scaleX.@_ = scaleX.@_== 0? transform.localScale.x : scaleX.@_;
	    scaleX.behavior	= scaleX.behavior== null? GetPresetBehavior(m_scale.x, scaleX.@_) : scaleX.behavior;
	    if(scaleY.behavior == null) scaleY.@_ = scaleY.@_== 0? transform.localScale.y : scaleY.@_;
	    scaleY.behavior	= scaleY.behavior== null? GetPresetBehavior(m_scale.y, scaleY.@_) : scaleY.behavior;
	    if(scaleZ.behavior == null) scaleZ.@_ = scaleZ.@_== 0? transform.localScale.z : scaleZ.@_;
	    scaleZ.behavior	= scaleZ.behavior== null? GetPresetBehavior(m_scale.z, scaleZ.@_) : scaleZ.behavior;
	    
		// eulerAngles lie in 0 to 360, so a rotation shown as -90 seeds 270, and relative ranges
		// are offset from that.
		if(rotationX.behavior == null) rotationX.@_ = rotationX.@_== 0? transform.localRotation.eulerAngles.x : rotationX.@_;
		rotationX.behavior	=   rotationX.behavior== null? GetPresetBehavior(m_rotation.x, rotationX.@_) : rotationX.behavior;
		if(rotationY.behavior == null) rotationY.@_ = rotationY.@_== 0? transform.localRotation.eulerAngles.y : rotationY.@_;
		rotationY.behavior	=   rotationY.behavior== null? GetPresetBehavior(m_rotation.y, rotationY.@_) : rotationY.behavior;
		if(rotationZ.behavior == null) rotationZ.@_ = rotationZ.@_== 0? transform.localRotation.eulerAngles.z : rotationZ.@_;
		rotationZ.behavior	=   rotationZ.behavior== null? GetPresetBehavior(m_rotation.z, rotationZ.@_) : rotationZ.behavior;
	    
		// The Renderer is looked up only when there is no Graphic, so at most one of the two
		// targets is ever set.
		_attachedGraphic = gameObject.GetComponent<Graphic>();
		if(_attachedGraphic != null)
		{
			if(alpha.behavior == null) alpha.@_  = alpha.@_== 0? _attachedGraphic.color.a:alpha.@_;
			alpha.behavior	= alpha.behavior== null? GetPresetBehavior(m_alpha, alpha.@_) : alpha.behavior;
		}
		else
		{
			_attachedRenderer = gameObject.GetComponent<Renderer>();
			if(_attachedRenderer != null)
			{
				if(alpha.behavior == null) alpha.@_  = alpha.@_== 0?_attachedRenderer.material.color.a:alpha.@_;
			    alpha.behavior = alpha.behavior== null? GetPresetBehavior(m_alpha, alpha.@_) : alpha.behavior;				
			}
		} 
	}	
	
    /// <summary>
    /// Resolves relative ranges against currVal, then picks Sine first, a repeating tween if loop
    /// or yoyo is set, else a one-shot Tween. Example: currVal 2, relative, startVal -1, endVal 3,
    /// loop on and behavior not Sine give a RepeatTween from 1 to 5.
    /// </summary>
    IBehavior GetPresetBehavior(AnimateValue userValue, float currVal)
    {   
	    if (!userValue.animate) return null;
        float startVal =  userValue.relative ? currVal + userValue.startVal : userValue.startVal;
        float endVal   =  userValue.relative ? currVal + userValue.endVal : userValue.endVal;
        if (userValue.behavior == BehaviorType.Sine)
        {
            return new Sine(startVal, endVal, userValue.speed, userValue.cycles, userValue.offset); 
        }            
        else if (userValue.loop || userValue.yoyo)
        {   
            return new RepeatTween(startVal, endVal, userValue.speed, userValue.cycles, userValue.yoyo, GetEaseFunction(userValue.easeType));
        }
        else
        {
            return new Tween(startVal, endVal, userValue.speed, GetEaseFunction(userValue.easeType));
        }
    }
    
	void Update () 
	{
		// All channels advance before any write, so each group is built from this frame's values
		// of all its axes.
		float nDt = Time.deltaTime;
		x.update(nDt);
		y.update(nDt);
		z.update(nDt);

		scaleX.update(nDt);
		scaleY.update(nDt);
		scaleZ.update(nDt);

		rotationX.update(nDt);
		rotationY.update(nDt);
		rotationZ.update(nDt);

		alpha.update(nDt);

		if (_positionChanged)
		{
			transform.localPosition = new Vector3(x.@_, y.@_, z.@_);
			_positionChanged = false;
		}
		
		if (_scaleChanged)
		{
			transform.localScale = new Vector3(scaleX.@_, scaleY.@_, scaleZ.@_);
			_scaleChanged = false;
		}
		
		if (_rotationChanged)
		{
			transform.localRotation = Quaternion.Euler(rotationX.@_, rotationY.@_, rotationZ.@_);
			_rotationChanged = false;
		}
		
		if (_alphaChanged)
		{
			// The else branch always has a Renderer, since onAlphaChanged raises the flag only
			// when one of the two targets exists.
			if(_attachedGraphic != null){
				Color sourceColor 	= _attachedGraphic.color;
				sourceColor.a		= alpha.@_;
				_attachedGraphic.color = sourceColor;
			}else{
				Color sourceColor 	= _attachedRenderer.material.color;
				sourceColor.a		= alpha.@_;
				_attachedRenderer.material.color = sourceColor;
			}
			
			_alphaChanged = false;
		}		
	}   
	
     /// <summary>
     /// The callbacks ignore the new and old values and only mark their group for the next Update.
     /// </summary>
     private void onPositionChanged(float nNewVal, float nOldVal)
     {
         _positionChanged = true;
     }
	
     private void onScaleChanged(float nNewVal, float nOldVal)
     {
         _scaleChanged = true;
     }
     
     private void onRotationChanged(float nNewVal, float nOldVal)
     {
         _rotationChanged = true;
     }  
     
     
     /// <summary>
     /// Before Start both targets are null, so alpha changes made then raise no flag and are not
     /// written.
     /// </summary>
     private void onAlphaChanged(float nNewVal, float nOldVal)
     {
         if(_attachedGraphic != null)
         {
		 	 _alphaChanged = true;
	     }
	     else if(_attachedRenderer != null)
	     {
		 	 _alphaChanged = true;
	     }
     }   
     
	/// <summary>
	/// Maps each EaseType to the Ease function of the same name; any other value falls back to
	/// linear.
	/// </summary>
	EaseFunction GetEaseFunction(EaseType ease)
	{
	     switch(ease)
	     {
			case EaseType.linear:  return Ease.linear;
            case EaseType.quadIn:	return Ease.quadIn;
            case EaseType.quadOut:	return Ease.quadOut;
            case EaseType.quadInOut:return Ease.quadInOut;
            case EaseType.cubeIn:	return Ease.cubeIn;
            case EaseType.cubeOut:	return Ease.cubeOut;
            case EaseType.cubeInOut:return Ease.cubeInOut;
            case EaseType.quartIn:  return Ease.quartIn;
            case EaseType.quartOut: return Ease.quartOut;
            case EaseType.quartInOut:return Ease.quartInOut;
            case EaseType.quintIn:  return Ease.quintIn;
            case EaseType.quintOut: return Ease.quintOut;
            case EaseType.quintInOut:return Ease.quintInOut;
            case EaseType.sineIn:   return Ease.sineIn;
            case EaseType.sineOut:  return Ease.sineOut;
            case EaseType.sineInOut:return Ease.sineInOut;
			case EaseType.bounceIn: return Ease.bounceIn;  
			case EaseType.bounceOut: return Ease.bounceOut;
			case EaseType.bounceInOut: return Ease.bounceInOut;
			case EaseType.circIn: return Ease.circIn;
			case EaseType.circOut: return Ease.circOut;
			case EaseType.circInOut: return Ease.circInOut;
			case EaseType.expoIn: return Ease.expoIn;
			case EaseType.expoOut: return Ease.expoOut;
			case EaseType.expoInOut: return Ease.expoInOut;
			case EaseType.backIn: return Ease.backIn;
			case EaseType.backOut: return Ease.backOut;
			case EaseType.backInOut: return Ease.backInOut;
		    case EaseType.elasticIn: return Ease.elasticIn;
		    case EaseType.elasticOut: return Ease.elasticOut;
		    case EaseType.elasticInOut: return Ease.elasticInOut;
		    default: return Ease.linear;		
	     }		
	}
}
