/*
 * Plays vehicle scenes in the big world through the same buttons and pedals a player uses. Other
 * players are simulated by RPCs sent from the Photon test server. Each test takes the nearest car,
 * walks to a point 3.5 m east of it, where the get-on prompt shows, and checks seats, motion, the
 * turret weapon, damage or getting off. NearestCar orders by squared distance, since only the
 * order matters.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// J18 Vehicles: walk to a car, get on (driver or turret seat), drive and steer, turbo, the car's weapon fires, the car
// takes hits and is destroyed, get off at its get-off point.
public class VehiclesTests : BigWorldTest
{
    [Fact]
    public void WalkToACarDriveSteerWithTurboAndGetOffAtTheDriversPoint()
    {
        Human me = EnterBigWorld();
        Car car = NearestCar(me.transform.position);
        Walk(car.transform.position + new Vector3(3.5f, 0, 0));
        Assert.Contains("上车", Screen());
        Find<GameItemButtonCenter>().GetOnCar();
        Wait(0.5f);
        Assert.Same(car, me.nowCar);
        Assert.Contains("下车", Screen());

        MobileController pedals = Find<MobileController>();
        Vector3 start = car.transform.position;
        pedals.ButtonDown_Up();
        Wait(2);
        // Progress is measured along the car's own forward axis, so sideways sliding doesn't
        // count. The car must cover more than 10 m in 2 s.
        Assert.True(Vector3.Dot(car.transform.position - start, car.transform.forward) > 10, "moved " + (car.transform.position - start));
        float heading = car.transform.eulerAngles.y;
        pedals.ButtonDown_Left();
        Wait(1);
        pedals.ButtonUp_Left();
        // Adding 540, taking modulo 360 and subtracting 180 maps the change into -180..180, so a
        // turn across 0/360 still reads right. For example, 350 → 5 gives (5 - 350 + 540) % 360 -
        // 180 = 15. Steering left must give below -10.
        Assert.True((car.transform.eulerAngles.y - heading + 540) % 360 - 180 < -10, "heading " + car.transform.eulerAngles.y);
        SimpleCarController drive = car.GetComponent<SimpleCarController>();
        float speed = drive.CurrentSpeed;
        Assert.Contains("加速", Screen());
        Find<TurboButton>().StartTurbo();
        // The turbo prompt disappears as soon as StartTurbo runs.
        Assert.DoesNotContain("加速", Screen());
        Wait(1);
        // Within one second of turbo, the speed must be above 58 and at least 30 higher than
        // before.
        Assert.True(drive.CurrentSpeed > 58 && drive.CurrentSpeed - speed > 30, "speed " + speed + " → " + drive.CurrentSpeed);
        pedals.ButtonUp_Up();
        Wait(4);
        // With the pedal released, the car must come to rest within 4 s, compared to one decimal
        // place.
        Assert.Equal(0, drive.CurrentSpeed, 1);

        // Seat 0 is the driver's seat. Its get-off point is read first because the player is
        // placed there.
        Vector3 getOff = car.GetCarSeatAndTurret(0).getOffPoint.position;
        Find<GameItemButtonCenter>().GetOffCar();
        Wait(2);
        Assert.Null(me.nowCar);
        // Only x and z are compared, leaving the player's height free.
        Assert.Equal(new Vector2(getOff.x, getOff.z), new Vector2(me.transform.position.x, me.transform.position.z));
        Assert.True(car.GetComponent<Rigidbody>().isKinematic);
    }

    [Fact]
    public void BesideADriverThePlayerFiresFromTheTurretAndAllGetOffWhenTheCarIsDestroyed()
    {
        Human me = EnterBigWorld("Bob");
        Car car = NearestCar(me.transform.position);
        Human bob = Other("Bob", "BobTeam", car.transform.position + new Vector3(-4, 0, 0));
        // Sent before the player gets on, so the other player holds seat 0 and the player is given
        // seat 1, whose turret carries the player's weapon.
        PhotonServer.RPC(Player("Bob"), car.photonView.viewID, "GetOnCar_RequestToMasterClient", bob.photonView.viewID);
        Walk(car.transform.position + new Vector3(3.5f, 0, 0));
        Find<GameItemButtonCenter>().GetOnCar();
        Wait(0.5f);
        Assert.Same(car, bob.nowCar);
        Assert.Same(car, me.nowCar);
        Transform turret = car.GetCarSeatAndTurret(1).turret;
        Assert.Same(turret, me.humanFireControlSystem.weapon.transform.parent);

        GameItemButtonCenter buttons = Find<GameItemButtonCenter>();
        buttons.PressButton(0);
        buttons.ReleaseButton(0);
        Wait(0.1f);
        Assert.NotEmpty(UnityEngine.Object.FindObjectsOfType<Bullet>());
        // The shot is also sent to the other player, and its second argument equals the turret's
        // forward direction.
        PhotonMessage shot = PhotonServer.Received(Player("Bob")).Last(m => m.methodName == "RPCOpenFire");
        Assert.Equal(turret.forward, (Vector3)shot.args[1]);

        // Bob's client judges his hits on the car and tells the others.
        for (int i = 0; i < 3; i++) PhotonServer.RPC(Player("Bob"), car.photonView.viewID, "RPCBeHit", 100, false);
        // The get-off points are read before the wait, since the car is destroyed during it.
        PhotonServer.RPC(Player("Bob"), car.photonView.viewID, "Explode");
        Vector3 myPoint = car.GetCarSeatAndTurret(1).getOffPoint.position, bobsPoint = car.GetCarSeatAndTurret(0).getOffPoint.position;
        Wait(0.5f);
        Assert.True(car.beDestroy);
        Assert.Null(me.nowCar);
        Assert.Null(bob.nowCar);
        // The player is compared on x and z only, while the other player's whole position must
        // equal seat 0's get-off point.
        Assert.Equal(new Vector2(myPoint.x, myPoint.z), new Vector2(me.transform.position.x, me.transform.position.z));
        Assert.Equal(bobsPoint, bob.transform.position);
        Wait(5);
        // Unity's overloaded == is true for a destroyed object, so this checks that the wreck has
        // been removed.
        Assert.True(car == null);
    }

    [Fact]
    public void AFullCarShowsItIsFullAndSeatsNoOneMore()
    {
        string[] others = { "Bob", "Carl", "Dan", "Eve" };
        Human me = EnterBigWorld(others);
        Car car = NearestCar(me.transform.position);
        // Exactly maxPeople of the four names are seated; if the car had more than four seats, it
        // would still have room.
        foreach (string name in others.Take(car.GetComponent<CarInfo>().maxPeople))
        {
            Human other = Other(name, name + "Team", car.transform.position + new Vector3(-4, 0, 0));
            PhotonServer.RPC(Player(name), car.photonView.viewID, "GetOnCar_RequestToMasterClient", other.photonView.viewID);
        }
        Wait(0.2f);
        // HasEnptySeat returns -1 when no seat is free.
        Assert.Equal(-1, car.HasEnptySeat());
        Walk(car.transform.position + new Vector3(3.5f, 0, 0));
        Assert.Contains("车已满", Screen());
        Assert.DoesNotContain("上车", Screen());
        // Calling the request directly, without the hidden button, still seats no one.
        me.GetOnCar_Request();
        Wait(0.5f);
        Assert.Null(me.nowCar);
    }

    [Fact]
    public void ThePlayersHitOnACarIsJudgedHereAndToldToTheOthers()
    {
        Human me = EnterBigWorld("Bob");
        Car car = NearestCar(me.transform.position);
        Other("Bob", "BobTeam", car.transform.position + new Vector3(0, 0, 30));
        Walk(car.transform.position + new Vector3(0, 0, -12));
        // The fire button dragged toward the car (the control turns the drag by -45 degrees).
        me.humanPlayerControl.SearchEnemy(new Vector3(-0.7071f, 0, 0.7071f));
        Wait(0.1f);
        GameItemButtonCenter buttons = Find<GameItemButtonCenter>();
        buttons.PressButton(0);
        buttons.ReleaseButton(0);
        me.humanPlayerControl.StopSearchEnemy();
        Wait(0.5f);
        PhotonMessage hit = PhotonServer.Received(Player("Bob")).Last(m => m.methodName == "RPCBeHit");
        Assert.Equal(car.photonView.viewID, hit.viewID);
        // The hit is judged here and sent with a damage of 10, which leaves the car standing.
        Assert.Equal(10, hit.args[0]);
        Assert.False(car.beDestroy);
    }

    [Fact]
    public void ACarDrivenIntoTheLakeDrownsWithItsDriver()
    {
        Human me = EnterBigWorld("Bob");
        Other("Bob", "BobTeam", me.transform.position + new Vector3(300, 0, 0));
        // Picks the nearest car whose carNum isn't 24.
        Car car = UnityEngine.Object.FindObjectsOfType<Car>().Where(c => c.GetComponent<CarInfo>().carNum != 24)
            .OrderBy(c => (c.transform.position - me.transform.position).sqrMagnitude).First();
        Walk(car.transform.position + new Vector3(3.5f, 0, 0));
        Find<GameItemButtonCenter>().GetOnCar();
        // The tile's lake lies 200 m east and 200 m north of the car's place: steer for it.
        Vector3 lake = car.transform.position + new Vector3(200, 0, 200);
        MobileController pedals = Find<MobileController>();
        pedals.ButtonDown_Up();
        // Steers for up to 600 steps of 0.05 s, or 30 s, stopping early once the car is destroyed.
        // In Unity's left-handed axes, the y of forward × direction is positive when the lake lies
        // to the right. The ±0.05 band keeps the wheel straight when the car is nearly on course.
        for (int i = 0; i < 600 && !car.beDestroy; i++)
        {
            Vector3 to = lake - car.transform.position;
            float turn = Vector3.Cross(car.transform.forward, to.normalized).y;
            if (turn > 0.05f) pedals.ButtonDown_Right(); else pedals.ButtonUp_Right();
            if (turn < -0.05f) pedals.ButtonDown_Left(); else pedals.ButtonUp_Left();
            Wait(0.05f);
        }
        Assert.True(car.beDestroy);
        // The driver dies together with the car.
        Assert.True(me.dead);
    }

    [Fact]
    public void TheCameraKeepsToThePlayerGettingOnAfterAWalkAndGettingOffAtSpeed()
    {
        Human me = EnterBigWorld();
        Car car = NearestCar(me.transform.position);
        Walk(car.transform.position + new Vector3(3.5f, 0, 0));
        Transform camera = Find<GameCamera>().transform;
        Find<GameItemButtonCenter>().GetOnCar();
        Wait(0.5f);
        // Right after getting on, the camera stays within 20 m of the player.
        Assert.InRange((camera.position - me.transform.position).magnitude, 0f, 20f);

        MobileController pedals = Find<MobileController>();
        pedals.ButtonDown_Up();
        Wait(2);
        // Getting off while still moving; after 5 s the camera must be back within 1 m of the
        // player.
        Find<GameItemButtonCenter>().GetOffCar();
        pedals.ButtonUp_Up();
        Wait(5);
        Assert.InRange((camera.position - me.transform.position).magnitude, 0f, 1f);
    }

    static Car NearestCar(Vector3 position)
    {
        return UnityEngine.Object.FindObjectsOfType<Car>().OrderBy(c => (c.transform.position - position).sqrMagnitude).First();
    }
}
