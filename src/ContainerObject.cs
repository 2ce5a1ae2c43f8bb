/*
 * Wraps a new T so it can be handed back to RecycledObjectPool on Dispose. The value is reached
 * through This, the untyped interface property or an implicit conversion to T.
 */
using System;

public class ContainerObject<T> : IDisposable, IContainerObject where T : new()
{
    public ContainerObject()
    {
        this.This = new T();
    }

    object IContainerObject.This
    {
        get
        {
            return this.This;
        }
    }

    public T This { get; private set; }

    bool m_bDisposed = false;
    public bool DISPOSED
    {
        set { m_bDisposed = value; }
        get { return m_bDisposed; }
    }

    public void Dispose()
    {
        // Repeat calls return here, so the container is released to the pool only once.
        if (DISPOSED == true)
            return;

        RecycledObjectPool.ReleaseContainer(this);
        DISPOSED = true;

        GC.SuppressFinalize(this);
    }

    public static implicit operator T(ContainerObject<T> obj)
    {
        return obj.This;
    }
}
