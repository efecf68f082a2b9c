/*
 * Gives subclasses one CompositeDisposable, and calling Dispose releases every subscription added
 * to it.
 */
using System;
using UnityEngine;
using UniRx;

public class DisposableMonoBehaviour : MonoBehaviour, IDisposable
{
    protected CompositeDisposable m_CompositeDisposable = new CompositeDisposable();

    public void Dispose()
    {
        m_CompositeDisposable.Dispose();
    }
}
