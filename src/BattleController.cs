/*
 * Controls the battle scene. OnWillAppear stores the battle parameter, using stage 0 when it is
 * null, then polls once a second until Photon is ready to join a room before reporting completion.
 * OnAppear starts Battle with the stored stage. On disappearing, the root is hidden and Photon
 * disconnected, and once gone all units are destroyed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GameKit;
using UnityEngine;

public class BattleController : SceneController
{
    [SerializeField]
    private GameObject rootObject;
    private BattleParameter mParameter;

    public static string SceneName
    {
        get { return "Battle"; }
    }

    public override void OnCreate()
    {

    }

    public override void OnWillAppear(object parameterObject, Action<bool> completion)
    {
        // This cast throws if a parameter of another type is passed.
        mParameter = (BattleParameter)parameterObject;
        if (mParameter == null)
        {
            mParameter = new BattleParameter(Stage.Load(0));
        }

        StartCoroutine(waitForConnect(completion));
    }

    private IEnumerator waitForConnect(Action<bool> completion)
    {
        PhotonManager.Instance.TryConnect();
        while (!PhotonManager.Instance.IsReadyToJoinRoom())
        {
            yield return new WaitForSeconds(1);
        }

        // Completion is reported only after the connection is ready, so OnAppear's room create or
        // join runs on a ready client.
        completion(true);
    }

    public override void OnAppear()
    {
        Battle.Instance.Enable(mParameter.Stage);
    }

    public override void OnDisappear()
    {
        rootObject.SetActive(false);
        PhotonNetwork.Disconnect();
    }

    public override void OnDidDisappear()
    {
        UnitManager.Instance.DestroyAll();
    }

    public override void OnCancelWillAppear()
    {

    }
}
