using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace RaldeRel
{
    /// <summary>
    /// Builds a square dependency grid from three list boxes: numbered row headers, numbered column
    /// headers and the data cells. Hovering highlights cells and reports the dependency through
    /// IDSM_MsgUpdate.
    /// </summary>
    public class Grid2D
    {
        #region Class Variables

        TextBlock[] textBlockPool;
        TextBlock[,] textBlockMatrix;
        String[,] matrix;
        String[] classNameList;
        ListBox dataMatrixListBox;
        ListBox columnHeaderListBox;
        ListBox classNameListBox;
        public int classcellwidth = 90;
        public int dataCellWidth = 40;
        static LinearGradientBrush diagonalBrush;
        static LinearGradientBrush emptyValueBackgroundBrush;
        static LinearGradientBrush nonNullValueBackgroundBrush;
        static LinearGradientBrush columnHeaderBrush;
        static LinearGradientBrush hoverBrush;
        static LinearGradientBrush columnHeaderHoverBrush;
        IDSM_MsgUpdate updateDsmDoc;

        #endregion

        #region Private helper variables

        // Mouse hover index inside the class name row header. Used to avoid excessive redrawal of the header.
        int cur_RowHeaderHoverIndex = -1;
        // Previous row/column hover index over the data matrix. Used to un-highlight previous matrix row/header.
        int lastX = -1, lastY = -1;
        // matrix dimension.
        int size = -1;

        #endregion

        #region Constructors

        public Grid2D()
        {
            initBackgroundBrushes();
        }

        private void initBackgroundBrushes()
        {
            // These brushes are static, so each new Grid2D replaces the brushes that every
            // instance uses.
            columnHeaderBrush = new LinearGradientBrush();
            columnHeaderBrush.GradientStops.Add(new GradientStop(Colors.Gray, 0.0));
            columnHeaderBrush.GradientStops.Add(new GradientStop(Colors.Silver, 0.8));
            diagonalBrush = new LinearGradientBrush();
            diagonalBrush.GradientStops.Add(new GradientStop(Colors.LightGray, 0.0));
            diagonalBrush.GradientStops.Add(new GradientStop(Colors.Gray, 0.70));
            emptyValueBackgroundBrush = new LinearGradientBrush();
            emptyValueBackgroundBrush.GradientStops.Add(new GradientStop(Color.FromRgb(0xbe, 0xbe, 0xbe), 0.0));
            emptyValueBackgroundBrush.GradientStops.Add(new GradientStop(Color.FromRgb(0xd2, 0xd2, 0xd2), 0.8));
            nonNullValueBackgroundBrush = new LinearGradientBrush();
            nonNullValueBackgroundBrush.GradientStops.Add(new GradientStop(Colors.LightYellow, 0.0));
            nonNullValueBackgroundBrush.GradientStops.Add(new GradientStop(Colors.Orange, 0.70));
            hoverBrush = new LinearGradientBrush();
            hoverBrush.GradientStops.Add(new GradientStop(Colors.CornflowerBlue, 0.0));
            hoverBrush.GradientStops.Add(new GradientStop(Colors.DarkSlateBlue, 0.70));
            columnHeaderHoverBrush = new LinearGradientBrush();
            columnHeaderHoverBrush.GradientStops.Add(new GradientStop(Colors.CornflowerBlue, 0.0));
            columnHeaderHoverBrush.GradientStops.Add(new GradientStop(Colors.DarkSlateBlue, 0.70));
        }
        #endregion
        /*
        * Populate the data matrix header with well formatted text.
        */
        public void populate(String[,] matrix, String[] classNameList, ListBox dataMatrixListBox, ListBox columnHeaderListBox, ListBox classNameListBox, IDSM_MsgUpdate dsmDoc)
        {
            // Clearing only when the data box already has items lets a repeated populate replace
            // the old grid instead of appending to it.
            if (dataMatrixListBox.Items.Count != 0)
            {
                dataMatrixListBox.Items.Clear();
                columnHeaderListBox.Items.Clear();
                classNameListBox.Items.Clear();
            };
            // The hover indices point into text blocks from the old grid, so they are reset before
            // the new grid is built.
            lastX = -1;
            lastY = -1;
            cur_RowHeaderHoverIndex = -1;
            // Removed first so a repeated populate keeps a single leave handler.
            dataMatrixListBox.MouseLeave -= new MouseEventHandler(dataMatrixListBox_MouseLeave);
            dataMatrixListBox.MouseLeave += new MouseEventHandler(dataMatrixListBox_MouseLeave);
            this.matrix = matrix;
            this.classNameList = classNameList;
            this.dataMatrixListBox = dataMatrixListBox;
            this.columnHeaderListBox = columnHeaderListBox;
            this.classNameListBox = classNameListBox;
            this.updateDsmDoc = dsmDoc;
            this.setControlData();
        }

        /*
        *Populate the actual datamatrix. Calls helper<br>
        *methods to populate the class name and column<br>
        *headers.<br>
        */
        private void setControlData()
        {
            // Only the first dimension sets the size, so the matrix must be square. classNameList
            // needs at least size entries, because hover messages index it by both row and column.
            size = (this.matrix.GetUpperBound(0)) + 1;

            /*
            * Stores the textBlocks on which mouse hover may require changing background colors.<br>
            * This is a lookup table that is populated below.<br>
            */
            this.textBlockMatrix = new TextBlock[size, size];


            // The row header comes first and sets textBlockPool, which the header hover handlers
            // index by Tag.
            this.populateRowHeader();
            this.populateColumnHeader();

            /*
            * populate each StackPanel from 0 to size and store it in listbox object.<br>
            * Each StackPanel<br>
            * object has a TextBlock containing each cell of the data.<br>
            */
            for (int i = 0; i < size; i++)
            {
                TextBlock text;
                StackPanel panel = new StackPanel();
                panel.Orientation = Orientation.Horizontal;
                for (int j = 0; j < size; j++)
                {
                    text = new TextBlock();
                    // A null entry gives an empty cell text, so null and "" cells both get the
                    // empty-value background.
                    text.Text = this.matrix[i, j];
                    text.Width = this.dataCellWidth;
                    text.MouseMove += new MouseEventHandler(tx_MouseMove);

                    // Diagonal cells define the identity, therefore colored differently.<br>
                    if (i == j)
                    {
                        Grid2D.colorTheDiagonal(text);
                    }
                    else
                    {
                        Grid2D.colorTextBlock(text);
                    }
                    // Tag is used to retrieve the textblock index back.
                    text.Tag = new Point(i, j);

                    // Store the mapping between text block (x, y) - (row, column)
                    textBlockMatrix[i, j] = text;
                    panel.Children.Add(text);
                    // Pumps pending Windows Forms messages after each cell so the UI keeps
                    // responding while a large grid is built. A 100x100 matrix pumps 10,000 times.
                    System.Windows.Forms.Application.DoEvents();
                }
                this.dataMatrixListBox.Items.Add(panel);
            }
        }

        /// <summary>
        /// Empty text gets the grey background and any other text the orange one. Each call
        /// allocates a fresh brush.
        /// </summary>
        private static void colorTextBlock(TextBlock tx)
        {

            
            if (tx.Text.Equals(""))
            {
                LinearGradientBrush linearGradientBrush = new LinearGradientBrush();
                linearGradientBrush.GradientStops.Add(new GradientStop(Color.FromRgb(0xbe, 0xbe, 0xbe), 0.0));
                linearGradientBrush.GradientStops.Add(new GradientStop(Color.FromRgb(0xd2, 0xd2, 0xd2), 0.8));
                    tx.Background = linearGradientBrush;
                return;
            }
            LinearGradientBrush lb = new LinearGradientBrush();
            lb.GradientStops.Add(new GradientStop(Colors.LightYellow, 0.0));
            lb.GradientStops.Add(new GradientStop(Colors.Orange, 0.70));
            tx.Background = lb;
        }

        private static void colorTheDiagonal(TextBlock tx)
        {
            LinearGradientBrush linearGradientBrush = new LinearGradientBrush();
            linearGradientBrush.GradientStops.Add(new GradientStop(Colors.LightGray, 0.0));
            linearGradientBrush.GradientStops.Add(new GradientStop(Colors.Gray, 0.70));
            tx.Background = linearGradientBrush;
        }

        /*
        * Helper method to populate the class name row header<br>
        */
        void populateRowHeader()
        {
            int count = 0;

            // Store the textblocks for later use, handle class name hover.
            this.textBlockPool = new TextBlock[this.classNameList.Length];


            // Create and populate the list items for the row headers from the classname list.
            TextBlock text;
            foreach (String s in this.classNameList)
            {
                text = new TextBlock();
                // The header label starts with the row index, so it matches the numbered column
                // header. For example, row 3 for "Foo" reads "3  Foo".
                text.Text = count + "  " + s;
                text.MouseMove += new MouseEventHandler(textBlock_classMouseMove);
                text.MouseLeave += new MouseEventHandler(textBlock_classMouseLeave);
                text.Tag = count;

                //Store the text block in a lookup table.
                this.textBlockPool[count] = text;
                
                count++;
                setClassListColor(text);

                classNameListBox.Items.Add(text);
            }
        }
        #region col head hover

        private void textBlock_classMouseLeave(object sender, MouseEventArgs e)
        {
            // Resets the header tracked by cur_RowHeaderHoverIndex, not the sender. This relies on
            // MouseMove having set that index before the leave event. The index is then cleared,
            // so moving back onto the same header highlights it again.
            if (cur_RowHeaderHoverIndex != -1)
                this.setClassListColor(this.textBlockPool[cur_RowHeaderHoverIndex]);    
            cur_RowHeaderHoverIndex = -1;
        }

        private void textBlock_classMouseMove(object sender,MouseEventArgs e)
        {
            // Moving onto the class header clears any highlight left on the data matrix.
            this.setDefaultBackground();
            TextBlock textSender = (TextBlock)sender;
            // The header is recolored only when the hovered index changes, which avoids redrawing
            // on every mouse move.
            if ((int)textSender.Tag != cur_RowHeaderHoverIndex) 
            {
                //Tag is the index of the mouse pointed textblock. Use it to change colors.
                if (cur_RowHeaderHoverIndex != -1)
                {
                    this.setClassListColor(this.textBlockPool[cur_RowHeaderHoverIndex]);
                }
                cur_RowHeaderHoverIndex = (int)textSender.Tag;
                this.setClassListHoverColor(this.textBlockPool[cur_RowHeaderHoverIndex]);

            }
        }

        private void setClassListColor(TextBlock tx)
        {
            tx.Background = columnHeaderBrush;
        }

        private void setClassListHoverColor(TextBlock tx)
        {
            tx.Background = columnHeaderHoverBrush;
        }

        #endregion
        #region Manage Hover colors

        private void dataMatrixListBox_MouseLeave(object sender, MouseEventArgs e)
        {
            //Set the previously changed colors back to normal
            this.setDefaultBackground();
        }

        /// <summary>
        /// Restores only the L-shape that setHoverBackground painted: column lastY from row lastX up
        /// to row 0, and row lastX from column lastY left to column 0. For a hover at (3,1), that
        /// is cells (0..3,1) and (3,0..1).
        /// </summary>
        private void setDefaultBackground()
        {
            if (lastX != -1)
            {
                // Update vertical upward
                for (int i = lastX; i >= 0; i--)
                {
                    // In this loop the column is fixed at lastY, so i == lastY marks the diagonal
                    // cell, which needs the diagonal brush instead of the value colors.
                    if (i == lastY)
                    {
                        this.textBlockMatrix[i, lastY].Background = Grid2D.diagonalBrush;
                    }
                    else
                    {
                        Grid2D.colorTextBlock(this.textBlockMatrix[i, lastY]);
                    }
                }

                //Update horizontal leftward
                for (int i = lastY; i >= 0; i--)
                {
                    // The cell (lastX, lastY) is visited by both loops. Restoring it twice gives
                    // the same result.
                    if (lastX == i)
                    {
                        this.textBlockMatrix[lastX, i].Background = Grid2D.diagonalBrush;
                    }
                    else
                    {
                        Grid2D.colorTextBlock(this.textBlockMatrix[lastX, i]);
                    }
                }
            }
        }
        /// <summary>
        /// The x and y arguments are not read. The highlighted cells come from lastX and lastY, so
        /// the caller must set those first.
        /// </summary>
        private void setHoverBackground(int x, int y)
        {
            if (lastX != -1)
            {

                // Update vertical upward
                for (int i = lastX; i >= 0; i--)
                {
                    this.setTextBlockHoverColor(this.textBlockMatrix[i, lastY]);
                }

                //Update horizontal leftward
                for (int i = lastY; i >= 0; i--)
                {
                    this.setTextBlockHoverColor(this.textBlockMatrix[lastX, i]);
                }
            }
        }

        #endregion

        /*
        * Helper methods to change colors<br>
        */
        private void setTextBlockHoverColor(TextBlock tx)
        {
            tx.Background = Grid2D.hoverBrush;
        }

        #region tx_Mouse_Move
        /*
        * Mouse move over the data matrix cell. Highlights the row and column<br>
        * of the cell and reports the dependency.<br>
        */
        private void tx_MouseMove(object sender, MouseEventArgs e)
        {
            TextBlock textSender = (TextBlock)sender;
            // X holds the row and Y holds the column, as set when the cells were built.
            Point tag = (Point)textSender.Tag;

            //Manage the background color change of the upper triangle and lower triangle sides.
            this.setDefaultBackground();
            lastX = (int)tag.X;
            lastY = (int)tag.Y;
            this.setHoverBackground(lastX, lastY);

            // Both null and "" count as no dependency.
            if ((matrix[lastX, lastY] != null) && (!matrix[lastX, lastY].Equals("")))
            {
                // The column entity is reported as depending on the row entity. For cell (2,5),
                // classNameList[5] depends on classNameList[2].
                String s="The entity \""+ classNameList[lastY] + "\" depends on the entity \"" + classNameList[lastX] + "\".";
                this.updateDsmDoc.update(s);
            }
            else
            {
                // Null tells the receiver that the hovered cell holds no dependency.
                this.updateDsmDoc.update(null);
            }
        }
        #endregion
        void populateColumnHeader()
        {
            TextBlock tx;
            
            // All column numbers sit in one horizontal panel, added as a single list item. Each
            // has the data cell width so it lines up with the cells below.
            StackPanel panel = new StackPanel();
            panel.Orientation = Orientation.Horizontal;
            for (int i = 0; i < size; i++)
            {
            tx = new TextBlock();

            tx.Text = i.ToString();
            tx.Width = this.dataCellWidth;
            tx.Height =20;
            // Style the background color
            tx.Background = Grid2D.columnHeaderBrush;            
            panel.Children.Add(tx);
            }
            columnHeaderListBox.Items.Add(panel);
        }

    }
    /// <summary>
    /// Receives the text that the grid reports on hover. The text is null when the hovered cell
    /// holds no dependency.
    /// </summary>
    public interface IDSM_MsgUpdate
    {
        /*
        * This interface updates the grid message or msgs that the grid needs to<br>
        *send to status message handler.<br>
        */
        void update(String msg);
    }
}
