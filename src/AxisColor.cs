/*
 * Maps a target's position along one world axis to a 0–1 value each frame and uses it to sample
 * gradients for a light's color and, optionally, the scene ambient light and the skybox material's
 * "_Tint" color. Start records the original colors and OnDisable writes them back, so the saved
 * values are only meaningful once Start has run.
 */
using UnityEngine;

public class AxisColor : MonoBehaviour 
{
    public Transform m_target;
    public Axis m_axis;
    public Gradient m_gradient;
    public Light m_light;
    public float m_start;
    public float m_end;

    public bool m_changeAmbient = false;
    public Gradient m_ambientGradient;

    public bool m_changeSkybox = false;
    public Gradient m_skyboxGradient;

    Color _initialLightColor;
    Color _initialAmbientColor;
    Color _initialSkyboxColor;

    // Use this for initialization
    void Start()
    {
        _initialLightColor = m_light.color;

        if ( m_changeAmbient ) _initialAmbientColor = RenderSettings.ambientLight;
        if ( m_changeSkybox ) _initialSkyboxColor = RenderSettings.skybox.GetColor( "_Tint" );
    }

    void OnDisable()
    {
        m_light.color = _initialLightColor;

        if ( m_changeAmbient ) RenderSettings.ambientLight = _initialAmbientColor;
        if ( m_changeSkybox ) RenderSettings.skybox.SetColor( "_Tint", _initialSkyboxColor );
    }

    // Update is called once per frame
    void Update()
    {
        float t = GetValue();
        m_light.color = m_gradient.Evaluate(t);
        if ( m_changeAmbient ) RenderSettings.ambientLight = m_ambientGradient.Evaluate( t );
        if ( m_changeSkybox ) RenderSettings.skybox.SetColor( "_Tint", m_skyboxGradient.Evaluate( t ) );
    }

    float GetValue()
    {
        float clampVal = 0.0f;

        // Any axis value other than X or Y falls through to Z.
        if ( m_axis == Axis.X )
        {
            clampVal = m_target.position.x;
        }
        else if ( m_axis == Axis.Y )
        {
            clampVal = m_target.position.y;
        }
        else
        {
            clampVal = m_target.position.z;
        }

        clampVal = Mathf.Clamp( clampVal, m_start, m_end );
        // Normalizes to 0–1: with start 10 and end 20, a position of 15 gives 0.5, and 25 is
        // clamped to 20 first, giving 1.
        clampVal = (clampVal - m_start) / (m_end - m_start);

        return clampVal;
    }
}
