using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Drives the player car through its wheel colliders and rolls the visible chassis up to 8 degrees
/// while an arrow key is held.
/// </summary>
public class CarMovement : MonoBehaviour
{
    public GameObject CarChasis;
    float tRotateParam = 0;
    float tRotateBackParam = 0;
    public bool left;
    public bool right;
    float rotAngleLeft = -8;
    float rotAngleRight = 8;
    float rotAngle = 0;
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
        // Torque and steer come straight from the input axes in the range -1..1, so maxMotorTorque
        // and maxSteeringAngle are the full-deflection values.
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
        if(Input.GetKey(KeyCode.LeftArrow))
        {
            // The lerp factor grows by a tenth of the frame time, so it reaches 1 only after about
            // ten seconds of holding the key.
            tRotateParam += Time.deltaTime * 0.1f;
            // Resets the return-to-level blend so that releasing the key starts the return from zero.
            tRotateBackParam = 0;
            // The roll is applied until the chassis reaches the full left lean of -8 (which Unity
            // reports as 352) or tRotateParam reaches 1.
            if(tRotateParam < 1 && Mathf.DeltaAngle(0, eulerZ) > rotAngleLeft)
            {
                rotAngle = Mathf.Lerp(rotAngle, rotAngleLeft, tRotateParam);
                CarChasis.transform.localEulerAngles = new Vector3(eulerX, eulerY, rotAngle);
            }

        }

        else if(Input.GetKeyUp(KeyCode.LeftArrow))
        {
            chasisAnim.SetBool("Left", false);
        }
        else if(Input.GetKey(KeyCode.RightArrow))
        {
            tRotateParam += Time.deltaTime * 0.1f;
            tRotateBackParam = 0;
            // The lerp starts from the current reported angle and takes the shorter way, so a
            // chassis still rolled left (around 352) turns a few degrees toward 8.
            float rot = Mathf.LerpAngle(eulerZ, rotAngleRight, tRotateParam);
            if(tRotateParam < 1)
            {
                Debug.Log(eulerZ);
                CarChasis.transform.localEulerAngles = new Vector3(eulerX, eulerY, rot);
            }
        }
        else if(Input.GetKeyUp(KeyCode.RightArrow))
        {
            chasisAnim.SetBool("Right", false);
        }
        else
        {
            // Returning to level takes about ten seconds, as tRotateBackParam also rises by a
            // tenth of the frame time; when it reaches 1, tRotateParam is cleared for the next
            // lean.
            if(tRotateBackParam < 1)
            {
                tRotateBackParam += Time.deltaTime * 0.1f;
                tRotateParam -= Time.deltaTime * 0.1f;
                float rot = Mathf.LerpAngle(eulerZ, 0, tRotateBackParam);
                CarChasis.transform.localEulerAngles = new Vector3(eulerX, eulerY, rot);
            }
            else
            {
                tRotateParam = 0;
            }
        }
    }
}
