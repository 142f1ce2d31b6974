/*
 * Provides shared visual effects: sprite-sequence animations, single-image popups, a "wudi" prefab
 * that follows a target, and item effects that follow a Superman and loop until its flag is
 * cleared. Start loads the sprites and prefabs and makes one persistent pooled object of each
 * kind. Each pooled object is tracked in a dictionary whose value is true while it is free. Every
 * public Start/Play method takes a free object or instantiates one, then runs a coroutine that
 * marks it busy, shows it, updates it over time, and finally hides it and marks it free again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AniManager : MonoBehaviour { 

    /// <summary>
    /// Assigned in Awake, so other scripts can reach the manager once it has awoken.
    /// </summary>
    public static AniManager instance;

  public  List<Sprite> Boom;
    public List<Sprite> speedup;
    public List<Sprite> slowdown;
    public List<Sprite> jiaxue;
    public List<Sprite> fire;
    public Sprite pow;
    public Sprite knockout;

    public GameObject wudiObj;

    /// <summary>
    /// Pool of persistent "wudi" effect objects; true means the object is idle and may be reused by
    /// PlayWudi.
    /// </summary>
    public Dictionary<GameObject, bool> wudiDic;

    private GameObject Imagetr;

    /// <summary>
    /// Pool of persistent image effect objects shared by StartImg, StartAni and StartDaojuTexiao;
    /// true means free, false means a coroutine is using it.
    /// </summary>
    public Dictionary<GameObject, bool> ImageChi;
   

    public Sprite gantanhao;


    void Awake()
    {
        instance = this;
    }
    /// <summary>
    /// Returns every pooled image object to the free state and hides it, whether or not a coroutine
    /// is still driving it.
    /// </summary>
    public void InitData()
    {
        // Iterating over a copy of the keys lets each entry's value be rewritten without changing
        // the collection being enumerated.
        foreach(var item in new List<GameObject>(ImageChi.Keys))
        {
            ImageChi[item] = true;
            item.SetActive(false);
        }
    }


    /// <summary>
    /// The pools are created here, not in Awake, so a call into the manager before its Start runs
    /// finds them null.
    /// </summary>
    void Start()
    {
        ImageChi = new Dictionary<GameObject, bool>();
        wudiDic = new Dictionary<GameObject, bool>();

        knockout = Resources.Load<Sprite>("UIImage/knockout");

        wudiObj = Resources.Load<GameObject>("UIPerfab/wudi");
        GameObject wudiex = Instantiate(wudiObj);
        DontDestroyOnLoad(wudiex);
        wudiex.SetActive(false);
        wudiDic.Add(wudiex,true);

        pow = Resources.Load<Sprite>("UIImage/pow");
        gantanhao= Resources.Load<Sprite>("UIImage/gantanhao");

        // Boom frames use unpadded names such as "boom/3"; the other lists use names like
        // "speedup/03".
        Boom = LoadSprites("boom", "", 0, 3,false);
        speedup = LoadSprites("speedup", "", 0, 5);
        // Only indices 0 to 9 are loaded, so slowdown and fire each get ten sprites even though
        // the range runs to 11.
        slowdown = LoadSprites("slowdown", "", 0, 11);
        jiaxue = LoadSprites("healing", "", 0, 6);
        fire = LoadSprites("fire", "", 0, 11);




        Imagetr = Resources.Load<GameObject>("UIPerfab/Ani");
        GameObject obj = GameObject.Instantiate(Imagetr);
        DontDestroyOnLoad(obj);
        obj.SetActive(false);
        ImageChi.Add(obj, true);
        DontDestroyOnLoad(this);
    }


    /// <summary>
    /// Builds a list of sprites named Respath/ImgName plus the index, for each index from
    /// startIndex to endIndex inclusive. Indices of 10 or more are skipped. With isAddZero each
    /// index is padded with a leading zero, e.g. ("speedup", "", 0, 2) loads "speedup/00",
    /// "speedup/01" and "speedup/02".
    /// </summary>
    public List<Sprite> LoadSprites(string Respath, string ImgName, int startIndex, int endIndex,bool isAddZero=true)
    {
        List<Sprite> listS = new List<Sprite>();
        for (int i = startIndex; i <= endIndex; i++)
        {
            if (i < 10)
            {
                if (isAddZero)
                {
                    Sprite spr = Resources.Load<Sprite>(string.Format("{0}/{1}0{2}", Respath, ImgName, i));
                    listS.Add(spr);
                }
                else
                {
                    Sprite spr = Resources.Load<Sprite>(string.Format("{0}/{1}{2}", Respath, ImgName, i));
                    listS.Add(spr);
                }
            }
           
        }

        return listS;
    }


    /// <summary>
    /// Shows a wudi object scaled by beishu at tr's position for timer seconds. A new object is
    /// instantiated when none is free.
    /// </summary>
    public void PlayWudi(float timer,float beishu,Transform tr)
    {
        GameObject wudiex = null;
        // There is no break, so the last free entry found is the one used.
        foreach (var item in wudiDic.Keys)
        {
          
            if(wudiDic[item])
            {
                wudiex = item;
               
            }
        }
        if(wudiex==null)
        {
            wudiex = GameObject.Instantiate(wudiObj);
            DontDestroyOnLoad(wudiex);
            wudiDic.Add(wudiex,false);
        }
        // StartCoroutine runs PlayWudi_co up to its first yield, so the object is already marked
        // busy when this method returns.
        StartCoroutine(PlayWudi_co(wudiex,timer,beishu,tr));
    }

    IEnumerator PlayWudi_co(GameObject obj,float timer,float beishu,Transform tr)
    {
        wudiDic[obj] = false;
        obj.transform.GetChild(0).localScale = new Vector3(beishu, beishu, beishu);
        obj.SetActive(true);
        bool flag = true;
        float time = 0;
        while (flag)
        {
            
            // A destroyed target compares equal to null in Unity, so the effect is hidden and
            // released at once instead of following a missing transform.
            if(tr==null)
            {
                obj.SetActive(false);
                wudiDic[obj] = true;
                yield break;
            }

            obj.transform.position = tr.position;
            time += Time.deltaTime;
            if (time >= timer)
                flag=false;
            yield return new WaitForFixedUpdate();
        }
        obj.SetActive(false);
        wudiDic[obj] = true;
    }

    /// <summary>
    /// Shows one sprite at a world position for timer seconds, scaled by beishu. It takes the first
    /// free pooled object or creates one.
    /// </summary>
    public void StartImg(Sprite spr, Vector3 pos,  float timer,float beishu=1)
    {


        GameObject obj = null;
        foreach (var item in ImageChi.Keys)
        {
            if(ImageChi[item])
            {
               obj = item;
                ImageChi[item] = false;
                break;
            }
        }
        if(obj==null)
        {
            // The new object is registered as free, but PlayImg marks it busy before its first
            // yield.
            GameObject img = GameObject.Instantiate(Imagetr);
            DontDestroyOnLoad(img);
            img.SetActive(false);
            obj = img;
            ImageChi.Add(img, true);
        }

       
        StartCoroutine(PlayImg(spr, pos, timer,obj,beishu));

    }



    /// <summary>
    /// Sets the sorting order and sprite, sizes the image to the sprite's native size, waits timer
    /// seconds, then hides the object and frees it.
    /// </summary>
    private IEnumerator PlayImg(Sprite spr, Vector3 pos,float timer,GameObject obj, float beishu)
    {
        obj.GetComponent<Canvas>().sortingOrder = 2;
        ImageChi[obj] = false;
        Image img = obj.transform.Find("Image").GetComponent<Image>();
        img.color = new Color(255, 255, 255, 255);
        img.sprite = spr;
        img.SetNativeSize();

        img.transform.localScale = new Vector3(beishu, beishu, beishu);
        obj.transform.position = pos;
        obj.gameObject.SetActive(true);

       
        yield return new WaitForSeconds(timer);
        obj.gameObject.SetActive(false);

        ImageChi[obj] = true;

    }
   

    /// <summary>
    /// Plays the frames in list one after another, each for Timer seconds. The color is an optional
    /// hex string without "#", and tr is an optional transform to follow.
    /// </summary>
    public void StartAni(List<Sprite> list,Vector3 pos,float Timer, string color = "",float beishu=1,Transform tr=null)
    {

        GameObject obj = null;
        foreach (var item in ImageChi.Keys)
        {
            if (ImageChi[item])
            {
                obj = item;
                ImageChi[item] = false;
                break;
            }
        }
        if (obj == null)
        {
            GameObject img = GameObject.Instantiate(Imagetr);
            DontDestroyOnLoad(img);
            img.SetActive(false);
            obj = img;
            ImageChi.Add(img, true);
        }
        
        StartCoroutine(PlayAni(list, pos, Timer,obj,color,beishu,tr));

    }

    /// <summary>
    /// Sets up the shared image and steps through every frame. The whole effect therefore lasts
    /// list.Count times Timer; an empty list fails at list[0].
    /// </summary>
    private IEnumerator PlayAni(List<Sprite> list, Vector3 pos, float Timer, GameObject obj,string color,float beishu,Transform tr)
    {
        ImageChi[obj] = false;
       
        Image img = obj.transform.Find("Image").GetComponent<Image>();

        if (color != "")
        {
            Color newcolor;
            
            // An opaque alpha is appended, so "FF0000" becomes "#FF0000FF", an opaque red.
            ColorUtility.TryParseHtmlString("#" + color + "FF", out newcolor);
            img.color = newcolor;
        }
        else
        {
            img.color = new Color(255, 255, 255, 255);
        }
        obj.GetComponent<Canvas>().sortingOrder = 2;
        
        img.sprite = list[0];
        img.SetNativeSize();
        

        // The requested scale is halved, so beishu 2 gives a local scale of 1.
        beishu =beishu*0.5f;
        img.transform.localScale = new Vector3(beishu, beishu, beishu);
        if (tr != null)
        {
            obj.transform.position = tr.position;
        }
        else
        {
            obj.transform.position = pos;
        }
        obj.gameObject.SetActive(true);

        for (int i = 0; i < list.Count; i++)
        {
            img.sprite = list[i];
            img.SetNativeSize();
            if (tr != null)
            {
                // Image is found as a direct child, so its parent is obj and the whole effect
                // moves with tr on every frame.
                img.transform.parent.transform.position = tr.position;
            }
            yield return new WaitForSeconds(Timer);
        }


        obj.gameObject.SetActive(false);
        ImageChi[obj] = true;
    }



    /// <summary>
    /// Starts an item effect bound to tr. It runs from elapsed time 0 with full setup (one is
    /// false) and is drawn at the sorting order given by layer.
    /// </summary>
    public void StartDaojuTexiao(int layer,DaoJuType type,List<Sprite> list, float timer, Transform tr,float jishitimer)
    {
        GameObject obj = null;
        foreach (var item in ImageChi.Keys)
        {
            if (ImageChi[item])
            {
                obj = item;
                ImageChi[item] = false;
                break;
            }
        }
        if (obj == null)
        {
            GameObject img = GameObject.Instantiate(Imagetr);
            DontDestroyOnLoad(img);
            img.SetActive(false);
            obj = img;
            ImageChi.Add(img, true);
        }
      

        StartCoroutine(PlayDaojuTexiao(layer, type, list, timer, obj,tr, 0, jishitimer,false));
        

    }

    /// <summary>
    /// Shows the frames in list while following tr and counting elapsed time in currenttimer. After
    /// the last frame it chains a new call with one set to true, reusing img and the elapsed time,
    /// for as long as tr's Superman.co_Manager[type] stays true. Reaching jishitimer clears that
    /// flag, so the next check ends the effect. Example: timer 0.25, jishitimer 2 and four frames
    /// give 1.0 after the first pass and 2.0 after the second; the third pass clears the flag at
    /// its first frame.
    /// </summary>
    private IEnumerator PlayDaojuTexiao(int layer,DaoJuType type, List<Sprite> list, float timer, GameObject obj,Transform tr,float currenttimer,float jishitimer,bool one,Image img=null)
    {
        if(!one)
        {
           
            ImageChi[obj] = false;

            img = obj.transform.Find("Image").GetComponent<Image>();

            img.sprite = list[0];
            img.color = new Color(255, 255, 255, 255);
            img.SetNativeSize();
            // The effect scales with the target: a target with y scale 2 gives an image scale of
            // 1.
            float bei = tr.localScale.y * 0.5f;
            img.transform.localScale = new Vector3(bei, bei, bei);

            // JIASU and KUANBAO images are raised within their canvas. Every exit path puts them
            // back at 0 so a reused pooled object starts centred.
            if (type == DaoJuType.JIASU)
            {
                img.GetComponent<RectTransform>().localPosition = new Vector3(0, 56, 0);
            }

            if (type == DaoJuType.KUANBAO)
            {
                img.GetComponent<RectTransform>().localPosition = new Vector3(0, 28, 0);
            }

            if (tr != null)
            {
                obj.transform.position = tr.position;
            }
           
            obj.gameObject.SetActive(true);
            obj.GetComponent<Canvas>().sortingOrder = layer;
        }

     

        for (int i = 0; i < list.Count; i++)
        {
            img.sprite = list[i];
            // Following stops as soon as the target is missing or inactive; the object is then
            // released without touching co_Manager.
            if (tr != null && tr.gameObject.activeSelf)
            {
                // CIYUAN and CIXUJIAXUE stay upright; every other type turns with its target.
                if(type == DaoJuType.CIYUAN||type==DaoJuType.CIXUJIAXUE)
                {
                    obj.transform.rotation = Quaternion.Euler(0, 0, 0);
                }
                else
                {
                    obj.transform.rotation = tr.rotation;
                }
               
                obj.transform.position =new Vector3(tr.position.x,tr.position.y, tr.position.z+0.05f);
            }
            else
            {
                obj.gameObject.SetActive(false);
                ImageChi[obj] = true;

                if (type == DaoJuType.JIASU)
                {
                    img.GetComponent<RectTransform>().localPosition = new Vector3(0, 0, 0);
                }

                if (type == DaoJuType.KUANBAO)
                {
                    img.GetComponent<RectTransform>().localPosition = new Vector3(0, 0, 0);
                }

                yield break;
            }

            // Checked before waiting, so a frame that starts at or past jishitimer ends the effect
            // without showing it for long.
            if (currenttimer>=jishitimer)
            {
              
                Superman superman = tr.GetComponent<Superman>();
                superman.co_Manager[type]=false;
                break;
            }
            // A timer of zero or less advances one fixed step per frame and counts elapsed time
            // with Time.deltaTime.
            if (timer <= 0)
            {
                currenttimer += Time.deltaTime;
                yield return new WaitForFixedUpdate();
            }

            else
            {
                currenttimer +=timer;
                yield return new WaitForSeconds(timer);
            }
        }


        // The loop continues through a new coroutine rather than a yield return here, because C#
        // does not allow yield return inside a try block that has a catch clause.
        try
        {
            if (tr.GetComponent<Superman>().co_Manager[type])
            {
                StartCoroutine(PlayDaojuTexiao(layer, type, list, timer, obj, tr, currenttimer, jishitimer, true,img));
                yield break;
            }

            if (type == DaoJuType.JIASU)
            {
                img.GetComponent<RectTransform>().localPosition = new Vector3(0, 0, 0);
            }

            if (type == DaoJuType.KUANBAO)
            {
                img.GetComponent<RectTransform>().localPosition = new Vector3(0, 0, 0);
            }

            obj.gameObject.SetActive(false);
            ImageChi[obj] = true;
        }
        catch (System.Exception)
        {
            // Any failure, such as the target lacking a Superman or an entry for this type, still
            // resets the offset, hides the object and returns it to the pool.
            if (type == DaoJuType.JIASU)
            {
                img.GetComponent<RectTransform>().localPosition = new Vector3(0, 0, 0);
            }

            if (type == DaoJuType.KUANBAO)
            {
                img.GetComponent<RectTransform>().localPosition = new Vector3(0, 0, 0);
            }
            obj.gameObject.SetActive(false);
            ImageChi[obj] = true;
        }
        
    }

    
}
