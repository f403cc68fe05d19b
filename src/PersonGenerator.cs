/*
 * Builds a random person from child objects of its GameObject and switches it between a normal
 * look and an x-ray look. ReGeneratePerson resets the PersonManager's BadPoints and colours the
 * body materials. It then turns on one clothing piece per category and one face part per group,
 * then hidden bad items and possibly good ones, which move BadPoints up or down. Each piece it
 * turns on is kept in a list so the next regeneration can turn it off. SkeletonViewToggle reads
 * inSkeletonView, which keys and notifications change, and blackens or restores saved colours.
 */
using UnityEngine;
using System.Collections.Generic;

public class PersonGenerator : MonoBehaviour
{

    //------ Skeleton View -------//
    GameObject PersonBody;
    GameObject HatStorage;
    bool inSkeletonView;
    /// <summary>
    /// Materials of the "person" renderer: index 0 is the one whose shader SkeletonViewToggle
    /// swaps, and 1 to 4 hold body colours, so the renderer needs at least five materials.
    /// </summary>
    Material[] PersonMats;
    public GameObject Face;
    /// <summary>
    /// Once HeadsetIsDead sets this, nothing here clears it, so XRaySwich is ignored from then on;
    /// the S key in Update does not check it.
    /// </summary>
    bool HeadsetIsDeadBattery = false;
    Shader DefaultSkeletonShader;
    Shader ActiveSkeletonShader;
    List<GameObject> ClothesObjects = new List<GameObject>();
    List<GameObject> NormalClothesObjects = new List<GameObject>();
    /// <summary>
    /// Normal colours of PersonMats 1 to 4, stored at indices 0 to 3, so the x-ray toggle can
    /// blacken the body and put it back.
    /// </summary>
    Color[] BodyMats = new Color[4];
    /// <summary>
    /// Clothing colours saved on entering x-ray, one per material of each active clothing renderer.
    /// </summary>
    List<Color> MatBackUp = new List<Color>();
    //------ Bad items ---------//
    public int ChanceOfBadItem = 100;
    /// <summary>
    /// Lower bound of the roll for the "visible_stuff" category; the more negative it is, the
    /// likelier that no visible bad piece is worn.
    /// </summary>
    public int ChanceOfBadItemVisible = -5;
    /// <summary>
    /// Most draws for hidden bad items and for good items; repeated draws of the same child count
    /// once.
    /// </summary>
    public int MaxBadItems = 2;
    List<GameObject> ListOfBadItems = new List<GameObject>();
    List<GameObject> ListOfGoodItems = new List<GameObject>();
    void Start()
    {
        //------ Skeleton View -------//
        NotificationCenter.DefaultCenter.AddObserver(this, "HeadsetIsDead");
        NotificationCenter.DefaultCenter.AddObserver(this, "XRaySwich");
        DefaultSkeletonShader = Shader.Find("Legacy Shaders/Transparent/Cutout/Diffuse");
        ActiveSkeletonShader = Shader.Find("Toon/Basic");
 
        
        // The shaders are looked up first because the SkeletonViewToggle call at the end of
        // ReGeneratePerson assigns one of them to PersonMats[0].
        ReGeneratePerson();
    }
    void HeadsetIsDead()
    {
        HeadsetIsDeadBattery = true;
        // Leaving x-ray goes through the same toggle as a manual switch, so clothing and body
        // colours come back from the saved values.
        if (inSkeletonView) // if person is in x-ray mode then turn it off
        {
            inSkeletonView = false;
            SkeletonViewToggle();
        }
    }
    void XRaySwich()
    {
        if (HeadsetIsDeadBattery == false)
        {
            // The flag is flipped before the toggle runs, since SkeletonViewToggle only reads it.
            inSkeletonView = (inSkeletonView) ? false : true;
            SkeletonViewToggle();
        }
    }
    void RemoveClothing()
    {
        // Hides every clothing piece and face part turned on by the last generation, as
        // GenerateFace also adds to ClothesObjects, then empties the list.
        for (int i = 0; i < ClothesObjects.Count; i++)
        {
            ClothesObjects[i].SetActive(false);
        }
        ClothesObjects.Clear();
    }
    void RandomlyDecideIfHaveBagAndWhatInside()
    {
        int R = Random.Range(0, 5);
    }
    void RandomlyChooseIfHasBadItems()
    {
        // Turns off the previous person's bad and good items first, so only this generation's
        // picks stay active and counted.
        for (int i = 0; i < ListOfGoodItems.Count; i++)
        {
            ListOfGoodItems[i].SetActive(false);
        }
        ListOfGoodItems.Clear();
        for (int i = 0; i < ListOfBadItems.Count; i++)
        {
            ListOfBadItems[i].SetActive(false);
        }
        ListOfBadItems.Clear();


        // Integer Random.Range excludes its top, so the roll is 0 to 99 and R below is 1 to
        // MaxBadItems, e.g. 1 or 2 with the default 2.
        if (Random.Range(0, 100) < ChanceOfBadItem)
        {
            int R = Random.Range(1, MaxBadItems + 1);
            GameObject BadItemStorage = transform.FindChild("hidden_stuff").gameObject;
            for (int i = 0; i < R; i++)
            {
                int R2 = Random.Range(0, BadItemStorage.transform.childCount);
                BadItemStorage.transform.GetChild(R2).gameObject.SetActive(true);
                // A draw can repeat a child; it is activated again, but Contains keeps BadPoints
                // at one per distinct item, so two draws of one item give 1 point, not 2.
                if (ListOfBadItems.Contains(BadItemStorage.transform.GetChild(R2).gameObject) == false)
                {
                    GetComponent<PersonManager>().BadPoints++;
                    ListOfBadItems.Add(BadItemStorage.transform.GetChild(R2).gameObject);
                }
            }
        }
        // BadPoints already holds any point from a worn visible piece. Only a person with exactly
        // one point gets good items, each distinct one taking a point off: 1 bad point and 2
        // distinct good items end at -1.
        if (GetComponent<PersonManager>().BadPoints == 1)
        {
            int R = Random.Range(1, MaxBadItems + 1);
            GameObject GoodItemStorage = transform.FindChild("Good_stuff").gameObject; 
            for (int i = 0; i < R; i++)
            {
                int R2 = Random.Range(0, GoodItemStorage.transform.childCount);
                GoodItemStorage.transform.GetChild(R2).gameObject.SetActive(true);
                if (ListOfGoodItems.Contains(GoodItemStorage.transform.GetChild(R2).gameObject) == false)
                {
                    GetComponent<PersonManager>().BadPoints--;
                    ListOfGoodItems.Add(GoodItemStorage.transform.GetChild(R2).gameObject);
                }
            }
        }
    }
    void AddRandomClothing()
    {
        // Each child of "Clothes" is a category; an index is rolled from an offset up to its child
        // count, and ordinary categories start at 0, so they always wear one piece.
        GameObject ClothesStorage = transform.FindChild("Clothes").gameObject;
        for (int i = 0; i < ClothesStorage.transform.childCount; i++)
        {
            int difficultyOffSet = 0;
            if (ClothesStorage.transform.GetChild(i).name == "visible_stuff")
                difficultyOffSet = ChanceOfBadItemVisible;
            // Worked case: with ChanceOfBadItemVisible at -5 and three pieces under
            // "visible_stuff", R runs from -5 to 2, so 3 of 8 rolls wear a piece and add a bad
            // point.
            int R = Random.Range(difficultyOffSet, ClothesStorage.transform.GetChild(i).childCount);
            if (R >= 0)
            {
                if (ClothesStorage.transform.GetChild(i).name == "visible_stuff")
                {
                    GetComponent<PersonManager>().BadPoints++;
                }
                GameObject SubClothes = ClothesStorage.transform.GetChild(i).GetChild(R).gameObject;
                SubClothes.SetActive(true);
                // Each material gets its own random colour and every child renderer's materials
                // are set to it in turn, so children end with the last material's colour. Each
                // child of a chosen piece needs a Renderer.
                Material[] mytempmat = SubClothes.GetComponent<Renderer>().materials;
                for (int j = 0; j < mytempmat.Length; j++)
                {
                    mytempmat[j].color = new Color(Random.Range(0f, 1f), Random.Range(0f, 1f), Random.Range(0f, 1f));
                    for (int n = 0; n < SubClothes.transform.childCount; n++)
                    {
                        Material[] mytempmat1 = SubClothes.transform.GetChild(n).GetComponent<Renderer>().materials;
                        for (int m = 0; m < mytempmat1.Length; m++)
                        {
                            mytempmat1[m].color = mytempmat[j].color;
                        }
                    }
                }
                ClothesObjects.Add(SubClothes);
            }
        }
    }
    void GenerateFace()
    {
        // Each child of Face is a group of alternatives; one random member per group is turned on
        // and tracked in ClothesObjects so RemoveClothing hides it later.
        for (int i = 0; i < Face.transform.childCount; i++)
        {
            Transform NowStorage = Face.transform.GetChild(i);
            int R = Random.Range(0, NowStorage.childCount);
            NowStorage.GetChild(R).gameObject.SetActive(true);
            ClothesObjects.Add(NowStorage.GetChild(R).gameObject);
        }
    }
    void ReGeneratePerson()
    {
        // Reset first because AddRandomClothing and RandomlyChooseIfHasBadItems add to it and
        // subtract from it.
        GetComponent<PersonManager>().BadPoints = 0;
        PersonBody = transform.FindChild("person").gameObject;
        PersonMats = PersonBody.GetComponent<Renderer>().materials;
        float R = 0;
        // Skin tone: R2 is 0 to 10, so 9 of 11 people get a red channel of 0.8 to 1 and 2 of 11
        // get 0.2 to 0.4.
        int R2 = Random.Range(0, 11);
        if (R2 >= 2)
        {
            R = Random.Range(0.8f, 1f);
        }
        else
        {
            R = Random.Range(0.2f, 0.4f);
        }
        // Each channel is a fraction of the one before, keeping R ≥ G ≥ B: R 0.9 with factor 0.7
        // gives G 0.63, and factor 0.8 then gives B 0.504.
        float G = R * Random.Range(0.5f, 0.9f);
        float B = G * Random.Range(0.6f, 0.9f);

        PersonMats[1].color = new Color(Random.Range(0f, 1f), Random.Range(0f, 1f), Random.Range(0f, 1f));
        PersonMats[2].color = new Color(R, G, B);
        PersonMats[3].color = new Color(Random.Range(0f, 1f), Random.Range(0f, 1f), Random.Range(0f, 1f));
        PersonMats[4].color = new Color(Random.Range(0f, 1f), Random.Range(0f, 1f), Random.Range(0f, 1f));
        // The random colour set on PersonMats[3] is replaced in both branches: 8 of 11 times it
        // copies material 4, otherwise the skin colour of material 2.
        int R3 = Random.Range(0, 11);
        if (R3 >= 3)
        {
            PersonMats[3].color = PersonMats[4].color;
        }
        else
        {
            PersonMats[3].color = PersonMats[2].color;
        }
       
        // Caches the final body colours after all overrides; SkeletonViewToggle restores from
        // these after blackening.
        for (int i = 0; i < 4; i++)
        {
            BodyMats[i] = PersonMats[i + 1].color;
        }

        // Clothing and face come before the item roll because that roll reads the BadPoints they
        // leave.
        RemoveClothing();
        AddRandomClothing();
        GenerateFace();

        NormalClothesObjects = ClothesObjects;

        RandomlyChooseIfHasBadItems();

        // Applies the current view to the new person, so regenerating during x-ray shows it in
        // x-ray at once.
        SkeletonViewToggle();

    }
    void SkeletonViewToggle()
    { 
        //-------- all body material --------//
        SkinnedMeshRenderer[] allbody = transform.FindChild("Clothes").GetComponentsInChildren<SkinnedMeshRenderer>();
        // Only the colours of the last pass into x-ray are kept, so a person made anew during the
        // x-ray gets its own colours back.
        if (inSkeletonView)
        {
            MatBackUp.Clear();
        }
        int saved = 0;
        for (int i = 0; i < allbody.Length; i++)
        {
            if (inSkeletonView)
            {
                Material[] MatHolder = allbody[i].materials;
                for (int j = 0; j < MatHolder.Length; j++)
                {
                    // Saves colours in renderer then material order; the restore branch reads them
                    // back in the same order.
                    MatBackUp.Add(MatHolder[j].color);
                    MatHolder[j].color = Color.black;
                }
            }
            else if (MatBackUp.Count > 0)
            {
                Material[] MatHolder = allbody[i].materials;
                for (int j = 0; j < MatHolder.Length; j++)
                {
                    MatHolder[j].color = MatBackUp[saved++];
                }
            }
        }
        if (!inSkeletonView)
        {
            MatBackUp.Clear();
        }
       
        //------ body ------//
        if (inSkeletonView)
        {
            PersonMats[0].shader = ActiveSkeletonShader;
            PersonMats[0].color = new Color(PersonMats[0].color.r, PersonMats[0].color.g, PersonMats[0].color.b, 1);
        }
        else
        {
            PersonMats[0].shader = DefaultSkeletonShader;
            PersonMats[0].color = new Color(PersonMats[0].color.r, PersonMats[0].color.g, PersonMats[0].color.b, 0);
        }
        //------ Bad items ------//
        for (int i = 0; i < ListOfBadItems.Count; i++)
        {
            Color MyTempColor = ListOfBadItems[i].GetComponent<Renderer>().material.color;
            if (inSkeletonView)
            {
                ListOfBadItems[i].GetComponent<Renderer>().material.color = new Color(MyTempColor.r, MyTempColor.g, MyTempColor.b, 1);
            }
            else
            {
                ListOfBadItems[i].GetComponent<Renderer>().material.color = new Color(MyTempColor.r, MyTempColor.g, MyTempColor.b, 0);
            }
        }
        //------ Good items ------//
        for (int i = 0; i < ListOfGoodItems.Count; i++)
        {
            Color MyTempColor = ListOfGoodItems[i].GetComponent<Renderer>().material.color;
            if (inSkeletonView)
            {
                ListOfGoodItems[i].GetComponent<Renderer>().material.color = new Color(MyTempColor.r, MyTempColor.g, MyTempColor.b, 1);
            }
            else
            {
                ListOfGoodItems[i].GetComponent<Renderer>().material.color = new Color(MyTempColor.r, MyTempColor.g, MyTempColor.b, 0);
            }
        }

        // Body materials 1 to 4 map to BodyMats 0 to 3.
        for (int i = 1; i < 5; i++)
        {
            if (inSkeletonView)
            {
                PersonMats[i].color = Color.black;
            }
            else
            {
                PersonMats[i].color = BodyMats[i - 1];
            }
        }
    }
    void Update()
    {
        // Space regenerates; S toggles x-ray directly, without the dead-battery check in
        // XRaySwich.
        if (Input.GetKeyDown(KeyCode.Space))
        {
            ReGeneratePerson();
        }
		if(Input.GetKeyDown(KeyCode.S))
        {
            inSkeletonView = (inSkeletonView) ? false : true;
            SkeletonViewToggle();
        }
    }
	
}
