// Plays the engine's part for LedgeClimbController: builds a scene, moves the stick as a player would and
// steps frames, printing where the character is.
using ControlFreak2;
using UnityEngine;

// A floor, a wall 3 high whose top is a ledge, and a second ledge to its left across a gap of 1
Box(new Vector3(0, -0.5f, 0), new Vector3(30, 1, 30));
Box(new Vector3(3, 1.5f, 1.5f), new Vector3(6, 3, 1));
Box(new Vector3(-3, 1.5f, 1.5f), new Vector3(4, 3, 1));

// The character, its pivot at its feet, in mid-air beside the wall and facing it
GameObject player = new GameObject("Player") { layer = 8 };
player.transform.position = new Vector3(4, 1.8f, 0.5f);
player.AddComponent<CharacterController>().center = new Vector3(0, 1, 0);
player.AddComponent<LedgeClimbController>();

Play("stick toward the wall: grab", 0, 1, 10);
Play("stick let go: hang", 0, 0, 20);
Play("stick left: shimmy, then hop to the next ledge", -1, 0, 150);
Play("stick let go", 0, 0, 10);
Play("stick up: climb over", 0, 1, 40);

void Play(string what, float horizontal, float vertical, int frames)
{
	System.Console.WriteLine(what);
	CF2Input.SetAxis("Horizontal", horizontal);
	CF2Input.SetAxis("Vertical", vertical);
	for (int frame = 1; frame <= frames; frame++)
	{
		Engine.Step();
		if (frame % 5 == 0)
		{
			System.Console.WriteLine($"  frame {Time.frameCount,4}  {player.transform.position}");
		}
	}
}

static void Box(Vector3 center, Vector3 size)
{
	GameObject box = new GameObject("Box");
	box.transform.position = center;
	box.AddComponent<BoxCollider>().size = size;
}
