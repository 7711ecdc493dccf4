/*
 * Swaps the renderer's material with the stored one. Calling Swap a second time puts the first
 * material back.
 */
using UnityEngine;
using com.bravavel.ActionChain;
using com.bravavel.util;

public class MaterialSwapper : MonoBehaviour 
{
    public Material m_material;

    protected Renderer _renderer;

    private void Awake()
    {
        _renderer = GetComponent<Renderer>();
    }

    public void Swap()
    {
        // An object without a Renderer makes Swap do nothing.
        if(_renderer == null)
        {
            return;
        }

        var savedMat = _renderer.material;
        _renderer.material = m_material;
        m_material = savedMat;
    }
}
