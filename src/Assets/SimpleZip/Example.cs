/*
 * Compresses a sample sentence to Base64 text, decompresses it again, and shows all three strings
 * in the assigned Text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.SimpleZip
{
    public class Example : MonoBehaviour
    {
        public Text Text;

        public void Start()
        {
            try
            {
                string str = "El perro de San Roque no tiene rabo porque Ramón Rodríguez se lo ha robado.";

                // The right side holds four copies, so str ends up as five copies of the sentence,
                // which gives the compressor repeated input.
                str += str + str + str + str;

                string zip = Zip.CompressToString(str);

                string str2 = Zip.Decompress(zip);

                Text.text = string.Format("Plain text: {0}\n\nCompressed: {1}\n\nDecompressed: {2}", str, zip, str2);

            } catch (System.Exception ex)
            {
                // Any failure during the round trip is written into the Text in place of the
                // results.
                Text.text = ex.ToString();
            }
        }
    }
}
