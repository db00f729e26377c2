// Stand-in for NGUI 3's UIGrid: lays its active children out in one row, cellWidth apart.
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public float cellWidth = 200f;
    public bool repositionNow = false;

    public void Reposition()
    {
        int x = 0;
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            if (!child.gameObject.activeSelf)
            {
                continue;
            }

            child.localPosition = new Vector3(cellWidth * x, 0f, child.localPosition.z);
            x++;
        }
    }

    protected virtual void Update()
    {
        if (repositionNow)
        {
            repositionNow = false;
            Reposition();
        }
    }
}
