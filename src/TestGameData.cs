using UnityEngine;

/// <summary>
/// Stores a plain count through the AUnlockable SetCount override; Start and Update do nothing.
/// </summary>
public class TestGameData : AUnlockable
{
	public int Count;
    public TestGameData()
    {
    }

    override internal void SetCount(int a_count)
    {
		Count = a_count;
    }

	// Use this for initialization
	void Start ()
	{	
	}
	
	// Update is called once per frame
	void Update ()
	{	
	}
}
