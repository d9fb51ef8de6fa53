using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DJMixerLight : MonoBehaviour
{
	//Declaración de variables
	public float multiplier = 1;
	public float speed = 1;
	public float maxRotation = 3;
	
	private SpriteRenderer image;
	private bool turnOn = false;
	private float valueToChange;
	public float minValue = 0.1f;
	public float maxValue = 0.95f;
	private Color color;
	
	private IEnumerator lightOn;
	private IEnumerator rotation;

	private Transform t;

    void Start()
	{
		//Obtener su SpriteRenderer
		image = GetComponent<SpriteRenderer>();
		//Como el color dado está al máximo, se setea ese valor como el valor máximo del color alfa
		maxValue = image.color.a;
		//Obtenemos el color
		this.color = image.color;
		//Seteamos la variable correspondiente a cada función
		lightOn = TurnOnlightsDelayed();
		// Each enumerator is created once. Starting it again after StopCoroutine resumes it where
		// it stopped, so the random delay and the first rotation direction apply only on the first
		// turn-on.
		rotation = Rotate();
    }


    public void TurnOnLight(float speed)
	{
        gameObject.SetActive(true);

        // Start may not have run yet on an object just activated, so it is called here to have the
        // image and coroutines ready.
        if (image == null)
			Start();
        
		this.speed = speed;
		//Comienza la Función para cambiar el alpha del color
		StartCoroutine(lightOn);
		//Comienza la función para rotar el objeto
		StartCoroutine(rotation);
	}
	
	private IEnumerator TurnOnlightsDelayed()
	{
		// A random delay of up to 1 second keeps several lights from pulsing in sync.
		float delay = Random.Range(0f,1f);
		
		while(delay > 0)
		{
			delay -= Time.deltaTime;
			yield return null;
		}
        
        //Loop
        while (true)
		{
            //Define el valor que se va a sumar o restar al color Alfa
            valueToChange = Time.deltaTime * multiplier * speed * (turnOn ? 1 : -1);

            //Actualiza el color si el valor es menor al máximo o se va a restar al color
            if (image.color.a < maxValue || !turnOn)
			{
				color.a += valueToChange;
				image.color = color;
			}

            //Si el color Alfa ya ha alcanzado su máximo valor, comienza a hacerse más transparente ( se apaga ).
            if (image.color.a >= maxValue)
			{
				turnOn = false;
			}
            //Por el contrario, si se ha alcanzado el valor mínimo de transparencia, genera la sensación de prederse.
            else if (image.color.a <= minValue)
			{
				turnOn = true;
			}

            yield return null;
		}
	}

    private IEnumerator Rotate()
    {
        //Decide qué sentido va a tomar la rotación
        float rotationSide = Random.Range(0f, 1f) > 0.5f ? maxRotation : -maxRotation;
        //Va a utilizar esta variable para saber en que punto va a cambiar de sentido.
        float rotated = 0f;

        t = transform;

        while (true)
        {
            //Agrega la escala al acumulador de grados de rotación
            rotated += 1f * rotationSide * Time.deltaTime * speed;
            //Rota el objeto con base en los datos anteriores
            t.Rotate(new Vector3(0, 0, 1f * rotationSide * Time.deltaTime * speed));
            
            //Si la rotación máxima positiva se ha alcanzado o la rotación máxima negativa
            if ((rotationSide > 0 && rotated > rotationSide) || (rotationSide < 0 && rotated < rotationSide))
            {
                //Invierte la razón y reinicia el contador
                rotationSide = -rotationSide;
                rotated = 0;
            }

            yield return null;
        }
    }

    /// <summary>
    /// Only the coroutines are stopped. Alpha and angle stay where they were and continue from
    /// there on the next TurnOnLight.
    /// </summary>
    public void TurnOffLight()
	{
		if (lightOn != null)
			StopCoroutine(lightOn);
		if (rotation != null)
			StopCoroutine(rotation);

        //Desactivar objeto
        gameObject.SetActive(false);
	}
}
