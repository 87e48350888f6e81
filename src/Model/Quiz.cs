using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace QuabeNia.QuizEngine.Model
{
    /// <summary>
    /// Entity. Represent concret quiz
    /// </summary>
    [Table("Quiz", Schema = "public")]
    public class Quiz
    {
        /// <summary>
        /// Collections are created here so a new quiz can take questions and results before it is
        /// saved.
        /// </summary>
        public Quiz()
        {
            Questions = new List<QuizQuestion>();
            Results = new List<QuizResult>();
        }
        /// <summary>
        /// Id in database
        /// </summary>
        [Key]
        public long IdQuiz { get; set; }


        /// <summary>
        /// Quiz description
        /// </summary>
        public string Description { get; set; }


        /// <summary>
        /// Quix header
        /// </summary>
        public string Header { get; set; }

        /// <summary>
        /// Quiz questions
        /// </summary>
        public virtual List<QuizQuestion> Questions { get; set; }

        /// <summary>
        /// Quiz results
        /// </summary>
        public virtual List<QuizResult> Results { get; set; }
    }
}
