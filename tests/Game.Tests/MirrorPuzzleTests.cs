using UnityEngine;
using Xunit;

/// <summary>J36: the mirror laser puzzle of the second part.</summary>
public class MirrorPuzzleTests : World
{
	HPCharacter Baddude(Vector3 position)
	{
		HPCharacter target = Make<HPCharacter>("Baddude", hp => {
			hp.health = hp.maxHealth = 100f;
			hp.scoring = hp.gameObject.AddComponent<Scoring>();
		});
		target.gameObject.tag = "baddudes";
		target.gameObject.AddComponent<KillCommand>();
		target.gameObject.AddComponent<BoxCollider>().size = new Vector3(2f, 2f, 2f);
		target.transform.position = position;
		return target;
	}

	MirrorFace Mirror(Vector3 position, float minAngle, float maxAngle)
	{
		MirrorFace mirror = Make<MirrorFace>("Mirror", m => { m.minAngle = minAngle; m.maxAngle = maxAngle; m.gameObject.AddComponent<MirrorSelector>(); });
		mirror.gameObject.tag = "Mirror";
		mirror.gameObject.AddComponent<BoxCollider>().size = new Vector3(2f, 2f, 0.2f);
		mirror.transform.position = position;
		return mirror;
	}

	LaserManager Laser(MirrorFace selected)
	{
		GameObject segment = StandIn.NewPrefab("LaserSegment");
		LaserSegment prefab = segment.AddComponent<LaserSegment>();
		return Make<LaserManager>("Laser", l => {
			l.gameObject.AddComponent<LineRenderer>();
			l.parentLaser = prefab;
			l.currentSelectedMirror = selected;
		});
	}

	[Fact]
	public void J36_MirrorLaserPuzzle()
	{
		Camera camera = Make<Camera>("Camera");
		camera.gameObject.tag = "MainCamera";
		camera.transform.position = new Vector3(5f, 20f, 5f);
		camera.transform.LookAt(new Vector3(5f, 0f, 5f));
		MirrorFace mirror = Mirror(new Vector3(0f, 0f, 10f), 90f, 180f);
		HPCharacter target = Baddude(new Vector3(10f, 0f, 10f));
		Laser(mirror);

		// The player drags the mirror's slider to its middle: 135 degrees sends the beam along +x into the target.
		StandIn.Slider(0.5f);
		StandIn.Run(0.5f);

		Assert.Equal(135f, mirror.transform.eulerAngles.y, 1);
		Assert.True(target.dead);
		Assert.Equal(0f, target.health);

		// A tap on another mirror selects it: the slider turns that one now, and the first stays put.
		MirrorFace other = Mirror(new Vector3(10f, 0f, 0f), 0f, 90f);
		StandIn.Frame();
		StandIn.Click(camera.WorldToScreenPoint(other.transform.position));
		StandIn.Run(0.1f);
		StandIn.Slider(1f);
		StandIn.Run(0.1f);
		Assert.True(other.isCurrentSelection && !mirror.isCurrentSelection);
		Assert.Equal(90f, other.transform.eulerAngles.y, 1);
		Assert.Equal(135f, mirror.transform.eulerAngles.y, 1);
	}

	[Fact]
	public void BeamTurnedAwayFromTheTargetHurtsNoOne()
	{
		MirrorFace mirror = Mirror(new Vector3(0f, 0f, 10f), 180f, 270f);
		HPCharacter target = Baddude(new Vector3(10f, 0f, 10f));
		Make<BoxCollider>("Wall").transform.position = new Vector3(-10f, 0f, 10f);
		mirror.hSliderValue = 0.5f;
		Laser(mirror);

		StandIn.Run(0.5f);

		Assert.False(target.dead);
		Assert.Equal(100f, target.health);
	}

	[Fact]
	public void BeamWithNothingToHitRunsOutItsRange()
	{
		Make<Camera>("Camera").gameObject.tag = "MainCamera";
		MirrorFace mirror = Mirror(new Vector3(0f, 0f, 10f), 180f, 270f);
		mirror.hSliderValue = 0.5f;
		LaserManager laser = Laser(mirror);

		// Turned away from the mirror, the beam meets nothing within 128 units.
		laser.transform.eulerAngles = new Vector3(0f, 180f, 0f);
		StandIn.Run(0.5f);
		Assert.Equal(-128f, laser.parentLaser.endPoint.z, 3);

		// Back on the mirror, which sends it off into open space.
		laser.transform.eulerAngles = Vector3.zero;
		StandIn.Run(0.1f);
		Assert.Equal(10f, laser.parentLaser.endPoint.z, 0);
		Assert.False(Logged("Exception"));
	}
}
