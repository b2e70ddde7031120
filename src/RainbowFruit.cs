/*
 * Cycles a renderer's color through six hues, blending from each hue to the next over about one
 * second and then looping.
 */
using UnityEngine;
using UnityEngine.UI;

public class RainbowFruit : MonoBehaviour
{
    public MeshRenderer meshRenderer;
    float timer = 0;
    int currentcolorindex = 0;
    int nextcolorindex = 1;
    Color[] colorset;
    // Start is called before the first frame update
    void Start()
    {
        colorset = new Color[] { Color.red ,Color.magenta ,Color.blue ,Color.cyan ,Color.green ,Color.yellow };
    }

    // Update is called once per frame
    void Update()
    {
        // timer doubles as the Lerp fraction; once it passes 1, both indices move forward one and
        // wrap, so yellow blends back into red.
        if (timer > 1)
        {
            timer = 0;

            currentcolorindex += 1;
            if (currentcolorindex > (colorset.Length-1))
            {
                currentcolorindex = 0;
            }
           
            nextcolorindex= (currentcolorindex == (colorset.Length - 1)) ? 0 : currentcolorindex+1;

        }
        else
        {
            timer += Time.deltaTime;
        }

        meshRenderer.material.SetColor("_Color", Color.Lerp(colorset[currentcolorindex], colorset[nextcolorindex], timer));
    }
}
