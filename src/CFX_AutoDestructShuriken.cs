/*
 * Polls its particle system every half second after being enabled. Once nothing is alive in it or
 * its children, it either deactivates or destroys the object, depending on OnlyDeactivate.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class CFX_AutoDestructShuriken : MonoBehaviour {

    public bool OnlyDeactivate;

    void OnEnable() {
        // OnEnable restarts the check each time the object is re-enabled, so a deactivated object
        // is watched again when it is reused.
        StartCoroutine("CheckIfAlive");
    }

    IEnumerator CheckIfAlive ()  {
        ParticleSystem ps = this.GetComponent<ParticleSystem>();
        while(ps != null) {
            yield return new WaitForSeconds(0.5f);
            if(!ps.IsAlive(true))
            {
                if(OnlyDeactivate)
                {
                    this.gameObject.SetActive(false);
                }
                else
                    GameObject.Destroy(this.gameObject);
                break;
            }
        }
    }
}
