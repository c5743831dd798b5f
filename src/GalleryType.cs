/*
 * Tells whether a gallery entry is none, an image or a movie.
 */
using UnityEngine;

public enum GalleryType 
{
	None,
	Image,
	Movie
}
