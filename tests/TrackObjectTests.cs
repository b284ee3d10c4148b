/*
 * Builds track objects directly and sends their trigger and startup messages by hand. It checks
 * the desert ball's shrinking, the decorative wheel's rotation, and how zones and coins arrange
 * themselves in the editor.
 */
using UnityEngine;
using Xunit;

/// <summary>Track objects that need no race: the desert ball, the decorative wheel, and zones and coins in the editor.</summary>
public class TrackObjectTests : Play
{
	[Fact]
	public void ADesertBallShrinksByAFifthAtEachHitOfThePlayerCollider()
	{
		var ball = new GameObject("Ball");
		ball.AddComponent<DesertBallBehaviour>();
		var body = new GameObject("Body") { tag = "PlayerCollider" }.AddComponent<BoxCollider2D>();
		var wheel = new GameObject("Wheel") { tag = "Wheel" }.AddComponent<CircleCollider2D>();
		// Only the PlayerCollider tag counts: two body hits take the scale from 1 to 0.8 to 0.6,
		// and the wheel hit between them is ignored.
		ball.SendMessage("OnTriggerEnter2D", body);
		ball.SendMessage("OnTriggerEnter2D", wheel);
		ball.SendMessage("OnTriggerEnter2D", body);
		Assert.Equal(0.6f, ball.transform.localScale.x, 3);
	}

	[Fact]
	public void ADecorativeWheelCopiesItsParentsRotation()
	{
		var parent = new GameObject("Car");
		parent.transform.eulerAngles = new Vector3(0, 0, 30);
		var wheel = new GameObject("Wheel");
		wheel.transform.parent = parent.transform;
		wheel.AddComponent<DecorativeWheelBehaviour>().parentTransform = parent.transform;
		Run("wait 0.1");
		Assert.Equal(30, wheel.transform.eulerAngles.z, 3);
	}

	[Fact]
	public void InTheEditorAZoneNamesItselfJoinsTheZonesAndKeepsOneTriggerOfItsShape()
	{
		var zone = new GameObject("New").AddComponent<TriggerZone>();
		zone.zoneType = TriggerZone.ZoneType.Gravity;
		zone.circleRadius = 0.5f;
		// Update names the zone from its type and shape, puts it under a Zone-tagged parent,
		// zeroes z, and sets a circle trigger of radius 10 from circleRadius 0.5. A rectangle of
		// width 5 gets a 5 by 10 box and loses the circle.
		zone.transform.position = new Vector3(3, 4, 7);
		zone.gameObject.SendMessage("Update");
		Assert.Equal("ZoneGravity_Circle", zone.name);
		Assert.Equal("Zone", zone.transform.parent.gameObject.tag);
		Assert.Equal(new Vector3(3, 4, 0), zone.transform.position);
		Assert.Equal(10, zone.GetComponent<CircleCollider2D>().radius);
		Assert.True(zone.GetComponent<CircleCollider2D>().isTrigger);
		zone.shape = TriggerZone.Shape.Rectangle;
		zone.zoneType = TriggerZone.ZoneType.Booster;
		zone.rectangleWidth = 5;
		zone.gameObject.SendMessage("Update");
		Assert.Equal("ZoneBooster_Rectangle", zone.name);
		Assert.Equal(new Vector2(5, 10), zone.GetComponent<BoxCollider2D>().size);
		Assert.Null(zone.GetComponent<CircleCollider2D>());
		// A second zone joins the same parent rather than a new one.
		var second = new GameObject("New").AddComponent<TriggerZone>();
		second.gameObject.SendMessage("Update");
		Assert.Same(zone.transform.parent, second.transform.parent);
	}

	[Fact]
	public void InTheEditorACoinNamesItselfByItsValueAndSitsAtZZero()
	{
		new GameObject("Collectibles") { tag = "Collectible" };
		var coin = new GameObject("New").AddComponent<CoinCollectible>();
		coin.coinValue = 5;
		coin.transform.position = new Vector3(1, 2, 3);
		// Awake on a coin of value 5 names it Coin5, zeroes z and parents it under the
		// Collectible-tagged object made first.
		coin.gameObject.SendMessage("Awake");
		Assert.Equal("Coin5", coin.name);
		Assert.Equal(new Vector3(1, 2, 0), coin.transform.position);
		Assert.Equal("Collectible", coin.transform.parent.gameObject.tag);
	}
}
