/*
 * Base component for placeable pieces, giving default hooks that subclasses override:
 * InfluenceParticle reports false, BaseHeight is zero, and hover, drag and click do nothing.
 */
using UnityEngine;

public class Block : MonoBehaviour
{
    public bool enableDrag = true;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public virtual bool InfluenceParticle(Particle Part, float dt)
    {
        return false;
    }

    public virtual void SetHover(bool Hover)
    {
        var meshRenderer = gameObject.GetComponent<MeshRenderer>();
        if (meshRenderer)
        {
        }
    }

    public virtual void SetDrag(bool Drag)
    {

    }

    public virtual float BaseHeight()
    {
        return 0.0f;
    }

    public virtual void Click()
    {

    }

    /// <summary>
    /// Emitter and Captor skip their fixed-step work when this is set, and Chamber then skips
    /// registering with the manager.
    /// </summary>
    public bool IsButton;
	public string visibleName;
	public string description;
	public string description2;
}
