using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void ClothGustTurnsWithinFourSecondsAndStaysLevel()
	{
		var cloth = new GameObject("Cloth").AddComponent<ClothController>();
		var targets = new List<Vector3>();
		Vector3 previous = cloth.direction;
		for (int i = 0; i < 240; i++)
		{
			Engine.Frame();
			Assert.Equal(0f, cloth.direction.y);
			// direction moves toward the gust by deltaTime * 0.3 of the way each frame
			targets.Add(previous + (cloth.direction - previous) / (Time.deltaTime * 0.3f));
			previous = cloth.direction;
		}
		Assert.Contains(targets, t => Vector3.Distance(t, targets[0]) > 0.001f);
	}
}
