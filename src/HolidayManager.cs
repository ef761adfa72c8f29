/*
 * Shows a holiday decoration of two animated models (santa and rudolph), but only from December 14
 * to January 12. Outside those dates it stays hidden whatever is requested. Setting show or
 * flightMode to a new value runs UpdateState. In flight mode the models sit in front of the orbit
 * camera with quieter audio. Otherwise they are attached to the Earth object, spin every frame and
 * play louder.
 */
using UnityEngine;
using System;

public class HolidayManager : MonoBehaviour {
    public Animator santa;
    public Animator rudolph;

    /// <summary>
    /// Set in Awake, so it refers to the most recently awakened instance.
    /// </summary>
    public static HolidayManager me;

    public static Vector3 defaultScale = new Vector3(0.15f, 0.15f, 0.15f);
    public static Vector3 defaultPos = new Vector3(0, 0, -2.35f);
    public static Vector3 defaultRot = new Vector3(0, -90f, 0);
    public static Vector3 flightRot = Vector3.zero;

    public void Awake() {
        me = this;
    }

    private float _speed;
    public float speed {
        get { return _speed; }
        set {
            // Forwards the value to rudolph's "speed" animator parameter.
            rudolph.SetFloat("speed", value);
            _speed = value;
        }
    }

    private bool _show;
    public bool show {
        get { return _show; }
        set {
            bool previous = _show;
            // Outside the date window any request becomes false, e.g. setting true on January 13
            // leaves _show false.
            if ((DateTime.Now.Month == 12 && DateTime.Now.Day >= 14) || (DateTime.Now.Month == 1 && DateTime.Now.Day <= 12))
                _show = value;
            else
                _show = false;

            // UpdateState runs only on an actual change, so repeated assignments skip reparenting.
            if (_show != previous)
                UpdateState();
        }
    }

    private bool _flightMode;
    public bool flightMode {
        get { return _flightMode; }
        set {
            bool previous = _flightMode;
            _flightMode = value;
            if (_flightMode != previous)
                UpdateState();
        }
    }

    // Use this for initialization
    public void Start() {
        show = PellaVex.Settings.me.isHolidayMode;
        rudolph.SetFloat("speed", 1f);
        flightMode = false;
        // Called explicitly because the setters skip UpdateState when nothing changes, e.g.
        // flightMode false to false.
        UpdateState();
    }

    public void Show(bool show) {
        santa.gameObject.SetActive(show);
        rudolph.gameObject.SetActive(show);

        if (show) {
            rudolph.SetFloat("speed", 1f);
        }
    }

    void LateUpdate() {
        // Turns 20 degrees per second about the world up axis.
        if (_show && !_flightMode)
            transform.Rotate(Vector3.up * Time.deltaTime * 20f);
    }

    void UpdateState() {
        santa.gameObject.SetActive(_show);
        rudolph.gameObject.SetActive(_show);

        if (!show)
            return;

        if (_flightMode) {
            transform.SetParent(OrbitCam.me.cam.transform);
            transform.localPosition = new Vector3(0, -0.3f, 0.9f);
            transform.localRotation = Quaternion.identity;
            // A value of 351 is -9 degrees about the local X axis.
            transform.localEulerAngles = new Vector3(351f, 0, 0);

            rudolph.transform.localPosition = Vector3.zero;
            rudolph.transform.localRotation = Quaternion.identity;

            santa.GetComponent<AudioSource>().volume = 0.04f;
        }
        else {
            transform.SetParent(SolarManager.me.objEarth.transform);
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;

            // Flight mode zeroes rudolph's position and rotation, so the static defaults are
            // restored here.
            rudolph.transform.localScale = defaultScale;
            rudolph.transform.localPosition = defaultPos;
            rudolph.transform.localEulerAngles = defaultRot;

            santa.GetComponent<AudioSource>().volume = 0.25f;
        }
    }
}
