// Stand-in for Unity's UnityEngine.Transform: ordered children and stored positions (world = local plus the parents').
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine;

public class Transform : Component, IEnumerable
{
    internal Transform parentT;
    internal readonly List<Transform> children = new List<Transform>();
    private Vector3 localEuler;

    public Vector3 localPosition { get; set; }

    public Vector3 localScale { get; set; } = Vector3.one;

    public Quaternion localRotation { get; set; } = Quaternion.identity;

    public Vector3 position
    {
        // Unlike Unity, a parent's rotation and scale are not applied here: world position is the
        // local position plus each parent's, so a parent at (1, 2, 0) and a local (3, 0, 0) give
        // (4, 2, 0).
        get => parentT is null ? localPosition : parentT.position + localPosition;
        set => localPosition = parentT is null ? value : value - parentT.position;
    }

    public Vector3 eulerAngles
    {
        // Unlike Unity, Euler angles add per axis up the chain, and localRotation never affects
        // them.
        get => Wrap(parentT is null ? localEuler : parentT.eulerAngles + localEuler);
        set => localEuler = parentT is null ? value : value - parentT.eulerAngles;
    }

    // As in Unity, each angle reads back in [0, 360).
    private static Vector3 Wrap(Vector3 v) => new Vector3(Wrap(v.x), Wrap(v.y), Wrap(v.z));

    private static float Wrap(float angle) => (angle % 360 + 360) % 360;

    public Transform parent
    {
        get => parentT;
        set => SetParent(value, true);
    }

    public int childCount => children.Count;

    public void SetParent(Transform parent)
    {
        SetParent(parent, true);
    }

    /// <summary>Moves this object under parent (null: a scene root), last among its children; runs the life cycle the move causes.</summary>
    public void SetParent(Transform parent, bool worldPositionStays)
    {
        if (ReferenceEquals(parent, parentT))
        {
            return;
        }
        Vector3 world = position, worldEuler = eulerAngles;
        Detach();
        parentT = parent;
        if (parent is null)
        {
            if (!go.assetRoot)
            {
                EngineDriver.roots.Add(go);
            }
        }
        else
        {
            parent.children.Add(this);
        }
        if (worldPositionStays)
        {
            position = world;
            eulerAngles = worldEuler;
        }
        LifeCycle.Refresh(go);
    }

    internal void Detach()
    {
        if (parentT is not null)
        {
            parentT.children.Remove(this);
        }
        else
        {
            EngineDriver.roots.Remove(go);
        }
        parentT = null;
    }

    /// <summary>The child at index; a blank object grows blank children up to it.</summary>
    public Transform GetChild(int index)
    {
        while (go.blank && index >= children.Count && index >= 0)
        {
            Placeholders.NewChild(go, "child" + children.Count, go.lengths, go.fillDepth + 1);
        }
        if (index < 0 || index >= children.Count)
        {
            throw new ArgumentOutOfRangeException(nameof(index), "Transform child out of bounds");
        }
        return children[index];
    }

    /// <summary>A direct child by name, or a descendant by path "a/b"; inactive ones included.</summary>
    public Transform Find(string n)
    {
        var t = this;
        foreach (var part in n.Split('/', StringSplitOptions.RemoveEmptyEntries))
        {
            t = t.children.Find(c => c.go.name == part);
            if (t is null)
            {
                return null;
            }
        }
        return t;
    }

    public IEnumerator GetEnumerator()
    {
        return children.ToArray().GetEnumerator();
    }

    public int GetSiblingIndex()
    {
        return parentT is null ? EngineDriver.roots.IndexOf(go) : parentT.children.IndexOf(this);
    }

    public void SetSiblingIndex(int index)
    {
        // A root object keeps its place here, unlike Unity, which reorders roots too.
        if (parentT is not null)
        {
            parentT.children.Remove(this);
            parentT.children.Insert(Math.Clamp(index, 0, parentT.children.Count), this);
        }
    }

    public void SetAsFirstSibling()
    {
        SetSiblingIndex(0);
    }

    public void SetAsLastSibling()
    {
        SetSiblingIndex(int.MaxValue);
    }

    public void Translate(Vector3 translation)
    {
        localPosition += translation;
    }

    public void Translate(Vector3 translation, Space relativeTo)
    {
        // relativeTo is ignored, and unlike Unity neither overload turns the step by the object's
        // rotation.
        localPosition += translation;
    }

    /// <summary>This object's GameObject and every descendant's, depth first, inactive ones included.</summary>
    internal IEnumerable<GameObject> Walk()
    {
        yield return go;
        foreach (var c in children.ToArray())
        {
            foreach (var g in c.Walk())
            {
                yield return g;
            }
        }
    }

    internal void CopyPlacement(Transform from)
    {
        localPosition = from.localPosition;
        localScale = from.localScale;
        localRotation = from.localRotation;
        localEuler = from.localEuler;
    }
}
