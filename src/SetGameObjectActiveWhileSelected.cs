/*
 * Activates the target while the SelectAndDrag reports it is selected and deactivates it on
 * deselect. The connections are held by a Disposer added to this object.
 */
using UnityEngine;
using com.bravavel.util;

public class SetGameObjectActiveWhileSelected : MonoBehaviour 
{
    public SelectAndDrag m_selectAndDrag;
    public GameObject m_target;

    Disposer _disposer;

    void Awake()
    {
        _disposer = gameObject.AddComponent<Disposer>();
        _disposer.connect(m_selectAndDrag.SelectedSignal, () => { m_target.SetActive(true); });
        _disposer.connect(m_selectAndDrag.DeselectedSignal, () => { m_target.SetActive(false); });
    }
}
