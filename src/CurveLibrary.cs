/*
 * Scene component that exposes ten inspector-set animation curves and a child ExceptionTran
 * through the static Instance. Awake sets Instance to the latest awakened copy, so reads made
 * before any Awake see null.
 */
using UnityEngine;

public class CurveLibrary : MonoBehaviour
{
    public static CurveLibrary Instance = null;

    public AnimationCurve curve01;
    public AnimationCurve curve02;
    public AnimationCurve curve03;
    public AnimationCurve curve04;
    public AnimationCurve curve05;
    public AnimationCurve curve06;
    public AnimationCurve curve07;
    public AnimationCurve curve08;
    public AnimationCurve curve09;
    public AnimationCurve curve10;
    public ExceptionTran exceptionTran;

    void Awake()
    {
        init();
        exceptionTran = transform.GetComponentInChildren<ExceptionTran>();
    }

    void init()
    {
        Instance = this;
    }
}
