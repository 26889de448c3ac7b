/*
 * Each physics step sets wheel torque and steer angle from the input axes, and each frame rolls
 * the chassis about local z while an arrow key is held, then eases it back level after release.
 * Both leans and the return share tRotateParam, which changes by 0.1 per second.
 */
using UnityEngine;
using System.Collections.Generic;

public class CarMovementAI : MonoBehaviour
{
    public GameObject CarChasis;
    /// <summary>
    /// Lerp fraction: holding a key for 5 s gives 0.5. It keeps rising past 1 while a key stays
    /// held, and LerpAngle clamps it, so the return then sets the chassis level at once.
    /// </summary>
    float tRotateParam = 0;
    public bool left;
    public bool right;
    float rotAngleLeft = -8;
    float rotAngleRight = 8;
    public Animator chasisAnim;
    bool locked = false;
    private void Start()
    {
        chasisAnim = CarChasis.GetComponent<Animator>();
    }
    [System.Serializable]
    public class AxleInfo
    {
        public WheelCollider leftWheel;
        public WheelCollider rightWheel;
        public bool motor; // is this wheel attached to motor?
        public bool steering; // does this wheel apply steer angle?
    }

    public List<AxleInfo> axleInfos;
    public float maxMotorTorque;
    public float maxSteeringAngle;

    public void FixedUpdate()
    {
        float motor = maxMotorTorque * Input.GetAxis("Vertical");
        float steering = maxSteeringAngle * Input.GetAxis("Horizontal");

        foreach (AxleInfo axleInfo in axleInfos)
        {
            if (axleInfo.steering)
            {
                axleInfo.leftWheel.steerAngle = steering;
                axleInfo.rightWheel.steerAngle = steering;
            }
            if (axleInfo.motor)
            {
                axleInfo.leftWheel.motorTorque = motor;
                axleInfo.rightWheel.motorTorque = motor;
            }
        }
    }
    void Update()
    {
        float eulerX = CarChasis.transform.localEulerAngles.x;
        float eulerY = CarChasis.transform.localEulerAngles.y;
        float eulerZ = CarChasis.transform.localEulerAngles.z;

        //if left key is down

        float zRot = 0;
        if(Input.GetKey(KeyCode.LeftArrow))
        {
            tRotateParam += Time.deltaTime * 0.1f;
            // Lerps from 0, not from the current angle, so at t = 0.5 the target is -4 whatever
            // the chassis shows.
            zRot = Mathf.Lerp(0, rotAngleLeft, tRotateParam);
            // A left roll is stored as 352 or more, so this test lets the lean continue until the
            // chassis reaches the full left lean of -8.
            if(tRotateParam < 1 && Mathf.DeltaAngle(0, eulerZ) > rotAngleLeft)
            {
                CarChasis.transform.localEulerAngles = new Vector3(eulerX, eulerY, zRot);
            }

        }

        else if(Input.GetKeyUp(KeyCode.LeftArrow))
        {
            // Reached only on the release frame, so the return branch skips that frame.
            chasisAnim.SetBool("Left", false);
        }
        else if(Input.GetKey(KeyCode.RightArrow))
        {
            tRotateParam += Time.deltaTime * 0.1f;
            // Each frame starts from the current angle, so the approach to 8 speeds up as t grows:
            // at t = 0.2 a fifth of the remaining gap is closed per frame.
            zRot = Mathf.LerpAngle(eulerZ, rotAngleRight, tRotateParam);
            if(tRotateParam < 1)
            {
                CarChasis.transform.localEulerAngles = new Vector3(eulerX, eulerY, zRot);
            }

        }
        else if(Input.GetKeyUp(KeyCode.RightArrow))
        {
            chasisAnim.SetBool("Right", false);
        }
        else if(tRotateParam > 0)
        {
            // Runs while t is positive. A smaller t closes a smaller share of the gap, so the
            // return slows as the chassis nears level.
            tRotateParam -= Time.deltaTime * 0.1f;
            zRot = Mathf.LerpAngle(eulerZ, 0, tRotateParam);
            CarChasis.transform.localEulerAngles = new Vector3(eulerX, eulerY, zRot);
        }
    }
}
