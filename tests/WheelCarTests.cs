/*
 * Tests the two car behaviours, CarMovement and CarMovementAI, through reflection and dynamic, so
 * that one builder serves both. Lay builds a car and runs a frame. The tests then hold arrow keys
 * through Scene.Key, which sets a key and runs one frame. They read back wheel steer angles, motor
 * torques, the chassis Animator's bools and the chassis's local z rotation.
 */
using System;
using System.Collections;
using UnityEngine;
using Xunit;
using static Scene;

public class WheelCarTests
{
	/// <summary>A car laid out as a scene would: the behaviour, a front axle that steers, a rear
	/// one with the motor, and CarChasis, a child with an Animator.</summary>
	static (WheelCollider[] wheels, Transform chassis) Lay(Type behaviour)
	{
		Load(0);
		var car = new GameObject("Car");
		var chassis = new GameObject("CarChasis");
		chassis.transform.parent = car.transform;
		chassis.AddComponent<Animator>();
		// Calls the generic AddComponent with the given type; dynamic lets the fields below be set
		// by name on either behaviour.
		dynamic script = typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(behaviour).Invoke(car, null);
		(script.CarChasis, script.maxMotorTorque, script.maxSteeringAngle) = (chassis, 100f, 30f);
		// Each behaviour has its own nested AxleInfo, so the list is built with that type's
		// element type.
		var axleType = behaviour.GetNestedType("AxleInfo");
		script.axleInfos = (dynamic)Activator.CreateInstance(typeof(System.Collections.Generic.List<>).MakeGenericType(axleType));
		var wheels = new WheelCollider[4];
		for (int i = 0; i < 4; i++)
			wheels[i] = new GameObject("Wheel" + i).AddComponent<WheelCollider>();
		// Axle 0 takes wheels 0 and 1 and steers; axle 1 takes wheels 2 and 3 and drives.
		for (int i = 0; i < 2; i++)
		{
			dynamic axle = Activator.CreateInstance(axleType);
			(axle.leftWheel, axle.rightWheel, axle.steering, axle.motor) = (wheels[2 * i], wheels[2 * i + 1], i == 0, i == 1);
			((IList)script.axleInfos).Add(axle);
		}
		Engine.Frame();
		return (wheels, chassis.transform);
	}

	[Theory]
	[InlineData(typeof(CarMovement))]
	[InlineData(typeof(CarMovementAI))]
	public void TheAxesDriveTheWheelsAndKeyUpsClearTheChassisBools(Type behaviour)
	{
		var (wheels, chassis) = Lay(behaviour);
		var animator = chassis.GetComponent<Animator>();
		Input.SetKey(KeyCode.RightArrow, true);
		Key(KeyCode.UpArrow, true);
		// Right and up are held in the same frame. The front wheels get the full 30 degrees and
		// the rear wheels the full 100 torque.
		Assert.Equal((30f, 30f, 0f, 0f), (wheels[0].steerAngle, wheels[1].steerAngle, wheels[2].steerAngle, wheels[3].steerAngle));
		Assert.Equal((0f, 0f, 100f, 100f), (wheels[0].motorTorque, wheels[1].motorTorque, wheels[2].motorTorque, wheels[3].motorTorque));
		// The bool is set by hand first, so the assert shows that releasing the key clears it.
		animator.SetBool("Right", true);
		Input.SetKey(KeyCode.UpArrow, false);
		Key(KeyCode.RightArrow, false);
		Assert.False(animator.GetBool("Right"));
		Input.SetKey(KeyCode.LeftArrow, true);
		Key(KeyCode.DownArrow, true);
		Assert.Equal((-30f, -100f), (wheels[1].steerAngle, wheels[3].motorTorque));
		animator.SetBool("Left", true);
		Input.SetKey(KeyCode.DownArrow, false);
		Key(KeyCode.LeftArrow, false);
		Assert.False(animator.GetBool("Left"));
	}

	[Fact]
	public void CarMovementRollsRightThenEasesBackAndRestartsItsBlend()
	{
		var chassis = Lay(typeof(CarMovement)).chassis;
		Key(KeyCode.RightArrow, true);
		Engine.Run(1);
		Assert.InRange(chassis.localEulerAngles.z, 5, 8);
		Engine.Run(10);
		// After 11 seconds the roll must equal 8 to two decimal places.
		Assert.Equal(8, chassis.localEulerAngles.z, 2);
		Key(KeyCode.RightArrow, false);
		Engine.Run(0.5f);
		Assert.InRange(chassis.localEulerAngles.z, 0.5f, 7.5f);
		Engine.Run(10.5f);
		Assert.InRange(chassis.localEulerAngles.z, 0, 0.01f);
		Key(KeyCode.RightArrow, true);
		// One frame after pressing right again, the roll sits just above zero, so the blend
		// restarted rather than resuming.
		Assert.InRange(chassis.localEulerAngles.z, 0.01f, 0.05f);
		Engine.Run(1);
		Key(KeyCode.RightArrow, false);
		Engine.Run(11);
		Assert.InRange(chassis.localEulerAngles.z, 0, 0.01f);
	}

	/// <summary>The chassis roll in -180..180 degrees, left lean negative.</summary>
	static float Roll(Transform chassis) => Mathf.DeltaAngle(0, chassis.localEulerAngles.z);

	[Theory]
	[InlineData(typeof(CarMovement))]
	[InlineData(typeof(CarMovementAI))]
	public void TheChassisRollsLeftFromLevelAndTurnsBackTheShortWay(Type behaviour)
	{
		var chassis = Lay(behaviour).chassis;
		Key(KeyCode.LeftArrow, true);
		Engine.Run(1);
		float rolled = Roll(chassis);
		Assert.InRange(rolled, -8, -0.5f);
		Key(KeyCode.LeftArrow, false);
		Engine.Run(0.5f);
		// After release, the roll must lie between the left lean and level, moving toward 0
		// without wrapping.
		Assert.InRange(Roll(chassis), rolled, 0.01f);
		Key(KeyCode.RightArrow, true);
		Engine.Run(0.5f);
		// A right turn from a left lean must end between 0 and 8, passing through level instead of
		// going round through 180.
		Assert.InRange(Roll(chassis), 0, 8.01f);
	}

	[Fact]
	public void CarMovementAIRollsRightThenEasesBackWhileItsBlendFalls()
	{
		var chassis = Lay(typeof(CarMovementAI)).chassis;
		Key(KeyCode.RightArrow, true);
		Engine.Run(1);
		float rolled = chassis.localEulerAngles.z;
		Assert.InRange(rolled, 5, 8);
		Key(KeyCode.RightArrow, false);
		Engine.Run(2);
		float back = chassis.localEulerAngles.z;
		// After release, the roll must fall to at most half of its peak but stay above 0.01.
		Assert.InRange(back, 0.01f, rolled / 2);
		Engine.Run(1);
		// One more second must leave the roll exactly unchanged.
		Assert.Equal(back, chassis.localEulerAngles.z);
	}
}
