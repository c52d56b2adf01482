/*
 * NUnit tests for the image stack control, which shows one picture box per registered object and
 * swaps each box between an unselected and a selected image. AddObjectImages appends a PictureBox
 * to Controls in call order, and each new box starts on its unselected image. SetCurrentObject
 * records the current object, shows the selected image for its box and reverts the previously
 * current box to unselected. Images are compared with AreSame, so the boxes must hold the exact
 * instances that were passed in.
 */
using Firestarter.DB.Schema.Test;
using Firestarter.DB.Schema.UI;
using System;
using System.Windows.Forms;
using NUnit.Framework;

namespace Firestarter.DB.Schema.Test.UI
{
    [TestFixture]
    public class TestImageStackControl : TestBase
    {
        #region AddObjectImages Tests

        /// <summary>
        /// Starting from an empty Controls collection, one call adds exactly one PictureBox at
        /// index 0.
        /// </summary>
        [Test] public void Test_AddObjectImages()
        {
            //---------------Set up test pack-------------------
            var imageStackControl = new ImageStackControl();
            var unselected = Images._1_database_unselected;
            var selected = Images._1_database_selected;
            Assert.AreEqual(0, imageStackControl.Controls.Count);
            //---------------Assert Precondition----------------

            //---------------Execute Test ----------------------
            imageStackControl.AddObjectImages(new object(), unselected, selected);
            //---------------Test Result -----------------------
            Assert.AreEqual(1, imageStackControl.Controls.Count);
            Assert.IsInstanceOf(typeof(PictureBox), imageStackControl.Controls[0]);
            var pictureBox = (PictureBox)imageStackControl.Controls[0];
            Assert.AreSame(unselected, pictureBox.Image);
        }

        [Test] public void Test_AddObjectImages_SecondImage()
        {
            //---------------Set up test pack-------------------
            var imageStackControl = new ImageStackControl();
            var unselected = Images._1_database_unselected;
            var selected = Images._1_database_selected;
            // The first box uses different images, so the assertion on index 1 can only match the
            // box added second.
            imageStackControl.AddObjectImages(new object(), Images._2_selecttable_unselected, Images._2_selecttable_selected); 
            Assert.AreEqual(1, imageStackControl.Controls.Count);
            //---------------Assert Precondition----------------

            //---------------Execute Test ----------------------
            imageStackControl.AddObjectImages(new object(), unselected, selected);
            //---------------Test Result -----------------------
            Assert.AreEqual(2, imageStackControl.Controls.Count);
            Assert.IsInstanceOf(typeof(PictureBox), imageStackControl.Controls[1]);
            var pictureBox = (PictureBox)imageStackControl.Controls[1];
            Assert.AreSame(unselected, pictureBox.Image);
        }
        #endregion

        #region SetCurrentObject Tests

        [Test] public void Test_SetCurrentObject()
        {
            //---------------Set up test pack-------------------
            var imageStackControl = new ImageStackControl();
            var notSelectedImage = Images._1_database_unselected;
            var selectedImage = Images._1_database_selected;
            imageStackControl.AddObjectImages(new object(), Images._2_selecttable_unselected, Images._2_selecttable_selected);
            var myObject = new object();
            imageStackControl.AddObjectImages(myObject, notSelectedImage, selectedImage);
            // Index 1 is myObject's box because boxes are appended in the order AddObjectImages is
            // called.
            var pictureBox = (PictureBox)imageStackControl.Controls[1]; 
            // Before any SetCurrentObject call, the current object is null and the box shows its
            // unselected image.
            Assert.IsNull(imageStackControl.CurrentObject);
            Assert.AreSame(notSelectedImage, pictureBox.Image);
            //---------------Assert Precondition----------------

            //---------------Execute Test ----------------------
            imageStackControl.SetCurrentObject(myObject);
            //---------------Test Result -----------------------
            Assert.AreSame(myObject, imageStackControl.CurrentObject);
            // Only the box registered for myObject changes; it is found through the object passed
            // to AddObjectImages, which as a plain object compares by reference.
            Assert.AreSame(selectedImage, pictureBox.Image);
        }

        /// <summary>
        /// Checks that changing the current object updates both the new box and the previously
        /// current one.
        /// </summary>
        [Test] public void Test_SetCurrentObject_ChangeToDifferent()
        {
            //---------------Set up test pack-------------------
            var imageStackControl = new ImageStackControl();
            var myObject1 = new object();

            var notSelectedImage1 = Images._1_database_unselected;
            var selectedImage1 = Images._1_database_selected;
            imageStackControl.AddObjectImages(myObject1, notSelectedImage1, selectedImage1);
            var pictureBox1 = (PictureBox)imageStackControl.Controls[0];

            var myObject2 = new object();
            var notSelectedImage2 = Images._2_selecttable_unselected;
            var selectedImage2 = Images._2_selecttable_selected;
            imageStackControl.AddObjectImages(myObject2, notSelectedImage2, selectedImage2);
            var pictureBox2 = (PictureBox)imageStackControl.Controls[1];
            
            // The first object is selected before the switch so the test can check that the old
            // selection is undone.
            imageStackControl.SetCurrentObject(myObject1);
            Assert.AreSame(myObject1, imageStackControl.CurrentObject);
            Assert.AreSame(selectedImage1, pictureBox1.Image);
            Assert.AreSame(notSelectedImage2, pictureBox2.Image);

            //---------------Execute Test ----------------------
            imageStackControl.SetCurrentObject(myObject2);
            //---------------Test Result -----------------------
            Assert.AreSame(myObject2, imageStackControl.CurrentObject);
            // Switching makes box 1 revert to its unselected image while box 2 shows its selected
            // one, so the previous selection does not stay highlighted.
            Assert.AreSame(notSelectedImage1, pictureBox1.Image);
            Assert.AreSame(selectedImage2, pictureBox2.Image);
        }
        #endregion
    }
}
