using UnityEngine;

public class SpinHead : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }

    /// <summary>
    /// Segment collider names must be plain integers (the coin amount). int.Parse throws otherwise.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D col)//check to get coin reward
    {
        Spin.RewardCoinCount = int.Parse(col.name);
    }
}
