using System.Collections.Generic;
using System.Linq;
using ControlFreak2;
using UnityEngine;
using Xunit;

public class ShimmyAndHopTests
{
	public ShimmyAndHopTests() => Scene.New();

	// Holds the stick sideways, noting where the character goes
	static List<Vector3> Path(LedgeClimbController character, float horizontal, int frames)
	{
		List<Vector3> path = new List<Vector3>();
		for (int frame = 0; frame < frames; frame++)
		{
			Scene.Play(horizontal, 0, 1);
			path.Add(character.transform.position);
		}
		return path;
	}

	[Fact]
	public void StickShimmiesAlongTheLedgeAtItsHeightAndStopsAtItsEnds()
	{
		Scene.Wall();
		LedgeClimbController character = Scene.Hanging();

		Scene.Play(-1, 0, 10);
		float leftwards = character.transform.position.x;
		Scene.Play(1, 0, 20);
		float rightwards = character.transform.position.x;
		List<Vector3> toTheLeftEnd = Path(character, -1, 200);
		List<Vector3> toTheRightEnd = Path(character, 1, 300);

		Assert.Equal(3 - 10 * 0.04f, leftwards, 3);
		Assert.Equal(3 + 10 * 0.04f, rightwards, 3);
		Assert.All(toTheLeftEnd.Concat(toTheRightEnd), position => Assert.Equal(1, position.y));
		Assert.InRange(toTheLeftEnd.Last().x, 0.5f, 0.7f);
		Assert.InRange(toTheRightEnd.Last().x, 5.3f, 5.5f);
	}

	[Fact]
	public void AWallBesideTheCharacterStopsTheShimmy()
	{
		Scene.Wall(fromX: -3);
		Scene.Box(new Vector3(1, 0, 0), new Vector3(2, 5, 1));
		LedgeClimbController character = Scene.Hanging(x: 4);

		Scene.Play(-1, 0, 200);

		Assert.InRange(character.transform.position.x, 2.5f, 2.7f);
	}

	[Theory]
	[InlineData(-1, 0)]
	[InlineData(-1, 1)]
	[InlineData(1, 0)]
	[InlineData(1, 1)]
	public void HoldingTheStickAtTheLedgesEndHopsOverAGapToTheNextLedge(float side, float higher)
	{
		// The second ledge starts a body's width past the end of the first, and is level with it or a layer higher
		Scene.Wall();
		if (side < 0) Scene.Wall(fromX: -5, toX: -1, top: 3 + higher);
		else Scene.Wall(fromX: 7, toX: 11, top: 3 + higher);
		LedgeClimbController character = Scene.Hanging();

		List<Vector3> path = Path(character, side, 150);
		Scene.Play(0, 0, 100);

		// Above both ends, so above the straight line between them
		Assert.True(path.Max(position => position.y) > 1 + higher + 0.05f);
		Assert.Equal(1 + higher, character.transform.position.y, 3);
		Assert.True((character.transform.position.x - 3) * side > 4.5f);
	}

	[Theory]
	[InlineData(false, 1)]
	[InlineData(true, 0.5f)]
	public void NoHopWithSwitchingOffOrTheStickPushedTooLittle(bool allowLedgeSwitching, float push)
	{
		Scene.Wall();
		Scene.Wall(fromX: -5, toX: -1);
		LedgeClimbController character = Scene.Hanging();
		character.ledgeSwitchingDetectors.allowLedgeSwitching = allowLedgeSwitching;

		Scene.Play(-push, 0, 300);

		Assert.InRange(character.transform.position.x, 0.5f, 0.7f);
		Assert.Equal(1, character.transform.position.y);
	}

	[Fact]
	public void WhereTheLedgeGoesOnTheCharacterShimmiesInsteadOfHopping()
	{
		Scene.Wall(fromX: -6);
		LedgeClimbController character = Scene.Hanging();

		List<Vector3> path = Path(character, -1, 100);

		Assert.All(path, position => Assert.Equal(1, position.y));
		Assert.Equal(3 - 100 * 0.04f, path.Last().x, 3);
	}
}
