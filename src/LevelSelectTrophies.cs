/*
 * Shows each campaign world's trophy in a material that matches the player's rating for that
 * world, and can play a staggered reveal of all the trophies. Start reads the rating of each of
 * five worlds from Data.data() and sets the shared material on that trophy's MeshRenderer.
 * allUnlockedRoutine starts each trophy spinning and activates its first child one after another,
 * 0.3 seconds apart, and then waits one second more.
 */
using UnityEngine;
using System.Collections;

public sealed class LevelSelectTrophies : MonoBehaviour {
    [Header("Materials")]
    [SerializeField] private Material notCompletedMaterial;
    [SerializeField] private Material goldMaterial;
    [SerializeField] private Material silverMaterial;
    [SerializeField] private Material bronzeMaterial;

    [Header("Trophies")]
    [SerializeField] private FastSpin rainbowRailTrophy;
    [SerializeField] private FastSpin skyscraberTrophy;
    [SerializeField] private FastSpin treeTrophy;
    [SerializeField] private FastSpin siloTrophy;
    [SerializeField] private FastSpin harvestTrophy;

    void Start () {
        setMaterial(rainbowRailTrophy.gameObject, WorldId.rainbowRailWorld);
        setMaterial(skyscraberTrophy.gameObject, WorldId.metroBossWorld);
        setMaterial(treeTrophy.gameObject, WorldId.trunkTroubleWorld);
        setMaterial(siloTrophy.gameObject, WorldId.siloSafariWorld);
        setMaterial(harvestTrophy.gameObject, WorldId.harvestHaulWorld);
    }

    private void setMaterial (GameObject trophy, WorldId worldId) {
        // sharedMaterial assigns the material asset itself, so no per-renderer copy is created.
        trophy.GetComponent<MeshRenderer>().sharedMaterial = materialForRating(Data.data().ratingForWorld(worldId));
    }

    /// <summary>
    /// No stars gives the not-completed material, one star bronze, two silver and three gold; any
    /// other value throws.
    /// </summary>
    private Material materialForRating (Rating rating) {
        switch(rating) {
            case Rating.notCompleted:
                return notCompletedMaterial;
            case Rating.oneStar:
                return bronzeMaterial;
            case Rating.twoStars:
                return silverMaterial;
            case Rating.threeStars:
                return goldMaterial;
            default:
                throw new System.Exception(":(");
        }
    }

    /// <summary>
    /// The reveal order (rainbow, skyscraber, silo, tree, harvest) differs from Start's. Each
    /// trophy needs at least one child, since GetChild(0) fails otherwise.
    /// </summary>
    public IEnumerator allUnlockedRoutine () {
        rainbowRailTrophy.startSpinning();
        rainbowRailTrophy.transform.GetChild(0).gameObject.SetActive(true);
        yield return new WaitForSeconds(.3f);

        skyscraberTrophy.startSpinning();
        skyscraberTrophy.transform.GetChild(0).gameObject.SetActive(true);
        yield return new WaitForSeconds(.3f);

        siloTrophy.startSpinning();
        siloTrophy.transform.GetChild(0).gameObject.SetActive(true);
        yield return new WaitForSeconds(.3f);

        treeTrophy.startSpinning();
        treeTrophy.transform.GetChild(0).gameObject.SetActive(true);
        yield return new WaitForSeconds(.3f);

        harvestTrophy.startSpinning();
        harvestTrophy.transform.GetChild(0).gameObject.SetActive(true);
        yield return new WaitForSeconds(1f);
    }
}
