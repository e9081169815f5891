using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The player's drag. Pressing on a dragable tool starts a chain; while the button is held the chain
/// follows the pointer and every other dragable tool it passes joins. Releasing throws the chain up.
/// The first tool of a chain to hit something ends the chain.
/// </summary>
public class ToolsDrag : MonoBehaviour
{
    private const float throwSpeed = 0.25f;

    private Action<Vector3, bool, int> itemCollide;
    private Action<int> startDragging;
    private Action endDragging;

    private List<Tool> chain = new List<Tool>();
    private List<List<Tool>> thrown = new List<List<Tool>>();
    private List<Tool> removed = new List<Tool>();
    private Dictionary<Tool, Tuple<Transform, Vector3>> homes = new Dictionary<Tool, Tuple<Transform, Vector3>>();

    public void CheckItemCollide(Action<Vector3, bool, int> checker)
    {
        itemCollide = checker;
    }

    public void CheckStartDragging(Action<int> checker)
    {
        startDragging = checker;
    }

    public void CheckEndDragging(Action checker)
    {
        endDragging = checker;
    }

    void Update()
    {
        if (Profile.Instance.Pause)
        {
            return;
        }
        foreach (Tool tool in thrown.SelectMany(t => t))
        {
            tool.transform.position = tool.transform.position + new Vector3(0, throwSpeed);
        }

        Vector3 pointer = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        if (Input.GetMouseButton(0) && (chain.Count > 0 || Input.GetMouseButtonDown(0)))
        {
            foreach (RaycastHit2D hit in Physics2D.RaycastAll(pointer, Vector2.zero, 0f))
            {
                Tool tool = hit.collider.GetComponent<Tool>();
                if (tool != null && tool.Dragable && !tool.inDrag && !tool.Throwing)
                {
                    Join(tool);
                }
            }
            foreach (Tool tool in chain)
            {
                tool.transform.position = new Vector3(pointer.x, pointer.y, 0);
            }
        }
        else if (Input.GetMouseButtonUp(0) && chain.Count > 0)
        {
            foreach (Tool tool in chain)
            {
                tool.Throwing = true;
                tool.gameObject.tag = "MasterTool";
            }
            thrown.Add(chain);
            chain = new List<Tool>();
            endDragging();
        }
    }

    private void Join(Tool tool)
    {
        List<Tool> owner = chain;
        tool.inDrag = true;
        homes[tool] = Tuple.Create(tool.transform.parent, tool.transform.localPosition);
        tool.transform.parent = null;
        tool.GetComponent<CollideDetector>().CheckCollideOnThrow(() => Hit(owner, tool));
        chain.Add(tool);
        startDragging(chain.Count);
    }

    // The chain ends at its first hit: its tools go, and Main is told where, whether a tool that is
    // not red was thrown away, and how many tools there were.
    private void Hit(List<Tool> owner, Tool tool)
    {
        if (owner == chain)
        {
            chain = new List<Tool>();
        }
        else if (!thrown.Remove(owner))
        {
            return;
        }
        Vector3 position = tool.transform.position;
        foreach (Tool t in owner)
        {
            Destroy(t.gameObject);
        }
        itemCollide(position, owner.Any(t => !t.IsRed), owner.Count);
    }

    /// <summary>
    /// Takes the held chain away: its tools go back to their characters, hidden, until
    /// ResetObjects shows them again.
    /// </summary>
    public Tuple<Vector3, int> DestroyItems()
    {
        Vector3 position = chain.Count > 0 ? chain[0].transform.position : Vector3.zero;
        removed = chain;
        chain = new List<Tool>();
        foreach (Tool tool in removed)
        {
            tool.GetComponent<CollideDetector>().DisableCheckCollide();
            tool.gameObject.SetActive(false);
            if (homes[tool].Item1 == null)
            {
                Destroy(tool.gameObject);
                continue;
            }
            tool.transform.parent = homes[tool].Item1;
            tool.transform.localPosition = homes[tool].Item2;
        }
        return Tuple.Create(position, removed.Count);
    }

    public void ResetObjects()
    {
        foreach (Tool tool in removed)
        {
            tool.inDrag = false;
            tool.gameObject.SetActive(true);
        }
    }
}
