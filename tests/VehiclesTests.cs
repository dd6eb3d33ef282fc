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
        Assert.True(Vector3.Dot(car.transform.position - start, car.transform.forward) > 10, "moved " + (car.transform.position - start));
        float heading = car.transform.eulerAngles.y;
        pedals.ButtonDown_Left();
        Wait(1);
        pedals.ButtonUp_Left();
        Assert.True((car.transform.eulerAngles.y - heading + 540) % 360 - 180 < -10, "heading " + car.transform.eulerAngles.y);
        SimpleCarController drive = car.GetComponent<SimpleCarController>();
        float speed = drive.CurrentSpeed;
        Assert.Contains("加速", Screen());
        Find<TurboButton>().StartTurbo();
        Assert.DoesNotContain("加速", Screen());
        Wait(1);
        Assert.True(drive.CurrentSpeed > 58 && drive.CurrentSpeed - speed > 30, "speed " + speed + " → " + drive.CurrentSpeed);
        pedals.ButtonUp_Up();
        Wait(4);
        Assert.Equal(0, drive.CurrentSpeed, 1);

        Vector3 getOff = car.GetCarSeatAndTurret(0).getOffPoint.position;
        Find<GameItemButtonCenter>().GetOffCar();
        Wait(2);
        Assert.Null(me.nowCar);
        Assert.Equal(new Vector2(getOff.x, getOff.z), new Vector2(me.transform.position.x, me.transform.position.z));
        Assert.True(car.GetComponent<Rigidbody>().isKinematic);
    }

    static Car NearestCar(Vector3 position)
    {
        return UnityEngine.Object.FindObjectsOfType<Car>().OrderBy(c => (c.transform.position - position).sqrMagnitude).First();
    }
}
