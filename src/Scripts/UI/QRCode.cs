/*
 * At Start, encodes Configs.Instance.QrCodeUrl as a 256 by 256 QR code with ZXing, writes it into
 * a texture and shows it on the RawImage; a null URL leaves the image untouched.
 */
using UnityEngine;
using ZXing;

namespace Scripts.UI {
    public class QRCode : MonoBehaviour {
		 private Texture2D encoded;
		 private string Lastresult;
		
		 public UnityEngine.UI.RawImage ima;
		 void Start () {
			encoded = new Texture2D (256, 256);
			Lastresult = Configs.Instance.QrCodeUrl;
            if(Lastresult != null) {
			    var color32 = Encode (Lastresult, encoded.width, encoded.height);
			    encoded.SetPixels32 (color32);
			    encoded.Apply ();
			    ima.texture = encoded;
            }
		 }
		 /// <summary>
		 /// Returns one Color32 per pixel, width by height, matching the texture size so
		 /// SetPixels32 can fill it directly.
		 /// </summary>
		 private static Color32[] Encode(string textForEncoding,int width,int height) {
			 var writer = new BarcodeWriter  
			 {   
				 Format = BarcodeFormat.QR_CODE,
				 Options = new ZXing.QrCode.QrCodeEncodingOptions  
				 {  
					 Height=height,  
					 Width=width  
				 }  
			 };
			 return writer.Write(textForEncoding);
		 }

		// Update is called once per frame
		void Update () {
			
		}
	}
}
