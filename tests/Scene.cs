using ControlFreak2;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// Builds the scenes of the tests and plays the player's part: the stick, the buttons and the frames
static class Scene
{
	public static GameObject New()
	{
		Engine.Clear();
		CF2Input.SetAxis("Horizontal", 0);
		CF2Input.SetAxis("Vertical", 0);
		return Box(new Vector3(-20, -1, -20), new Vector3(20, 0, 20));
	}

	public static GameObject Box(Vector3 min, Vector3 max, string tag = "Untagged")
	{
		GameObject box = new GameObject("Box") { tag = tag };
		box.transform.position = (min + max) / 2;
		box.AddComponent<BoxCollider>().size = max - min;
		return box;
	}

	// The wall 3 high whose top is the ledge of most tests; its face is at z = 1
	public static GameObject Wall(float fromX = 0, float toX = 6, float top = 3, string tag = "Untagged")
		=> Box(new Vector3(fromX, 0, 1), new Vector3(toX, top, 2), tag);

	// A character 2 high and 1 wide facing the walls, its pivot at its feet, on a layer of its own
	public static LedgeClimbController Character(Vector3 feet, bool rigidbody = false)
	{
		GameObject character = new GameObject("Character") { layer = 8 };
		character.transform.position = feet;
		if (rigidbody)
		{
			character.AddComponent<Rigidbody>();
			character.AddComponent<CapsuleCollider>().center = new Vector3(0, 1, 0);
		}
		else
		{
			character.AddComponent<CharacterController>().center = new Vector3(0, 1, 0);
		}
		return character.AddComponent<LedgeClimbController>();
	}

	public static void Play(float horizontal, float vertical, int frames)
	{
		CF2Input.SetAxis("Horizontal", horizontal);
		CF2Input.SetAxis("Vertical", vertical);
		for (int frame = 0; frame < frames; frame++)
		{
			Engine.Step();
		}
	}

	// Grabs the wall's ledge from just above hanging height and lets go of the stick
	public static LedgeClimbController Hanging(float x = 3, bool rigidbody = false)
	{
		LedgeClimbController character = Character(new Vector3(x, 1.8f, 0.5f), rigidbody);
		Play(0, 1, 5);
		Play(0, 0, 5);
		return character;
	}
}
