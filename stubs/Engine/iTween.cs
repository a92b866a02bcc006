// Stands in for the iTween plug-in: MoveTo and StopByName, written from the game's two callers.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear, easeInOutSine }

    private Vector3 _from;
    private Vector3 _to;
    private float _time;
    private float _elapsed;
    private EaseType _easeType;
    private string _name;
    private string _onComplete;
    private GameObject _onCompleteTarget;

    /// <summary>
    /// Moves the target to "position" over "time" seconds, or at "speed" units/s (speed wins),
    /// replacing any move already running on it.
    /// </summary>
    public static void MoveTo(GameObject target, Hashtable args)
    {
        iTween tween = target.GetComponent<iTween>();
        if (tween == null)
        {
            tween = target.AddComponent<iTween>();
        }
        tween._from = target.transform.position;
        tween._to = (Vector3)args["position"];
        tween._time = args.ContainsKey("speed") ? Vector3.Distance(tween._from, tween._to) / (float)args["speed"] : Convert.ToSingle(args["time"]);
        tween._elapsed = 0;
        tween._easeType = (EaseType)args["easetype"];
        tween._name = (string)args["name"];
        tween._onComplete = (string)args["oncomplete"];
        tween._onCompleteTarget = (GameObject)args["oncompletetarget"] ?? target;
        tween.enabled = true;
    }

    public static void StopByName(GameObject target, string name)
    {
        iTween tween = target.GetComponent<iTween>();
        if (tween != null && tween._name == name)
        {
            tween.enabled = false;
        }
    }

    private void Update()
    {
        _elapsed += Time.deltaTime;
        float t = _elapsed >= _time ? 1 : _elapsed / _time;
        if (_easeType == EaseType.easeInOutSine)
        {
            t = (1 - Mathf.Cos(t * Mathf.PI)) / 2;
        }
        transform.position = Vector3.Lerp(_from, _to, t);
        if (_elapsed >= _time)
        {
            // Disabled first, so a MoveTo from the callback starts a fresh move on this component.
            enabled = false;
            if (_onComplete != null)
            {
                _onCompleteTarget.SendMessage(_onComplete);
            }
        }
    }
}
