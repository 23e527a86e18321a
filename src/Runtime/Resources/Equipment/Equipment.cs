/*
 * Base class for held tools: Unity calls Update each frame, and it forwards to the subclass's
 * OnUpdate only while isActive is true. By default isActive mirrors equippedToToolbar, whose
 * setter also shows or hides mainObj. Subclasses override either property to tie activity to their
 * own on state instead.
 */
using UnityEngine;

public abstract class Equipment : MonoBehaviour
{
    [SerializeField] public EquippableResourceInfo _info;

    public EquippableResourceInfo info
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return _info;
        }
    }

    [SerializeField] public GameObject mainObj;

    /// <summary>
    /// The setter also shows or hides mainObj, which must be assigned.
    /// </summary>
    public virtual bool equippedToToolbar
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return _equippedToToolbar;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        set
        {
            _equippedToToolbar = value;

            mainObj.SetActive(value);
        }
    }

    public bool _equippedToToolbar = false;

    public virtual bool isActive
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return equippedToToolbar;
        }
    }

    /// <summary>
    /// Empty virtual hooks let subclasses override Unity's Awake and Start.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public virtual void Awake()
    {

    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public virtual void Start()
    {   

    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public virtual void Update()
    {
        if(!isActive) {
            return;
        }

        OnUpdate();
    }

    public abstract void OnUpdate();
}
