using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace QuabeNia.QuizEngine.Model
{
    /// <summary>
    /// One respondent's complete pass through a quiz. It is saved when Sociologist.StopQuiz runs.
    /// </summary>
    [Table("QuizResult", Schema = "public")]
    public class QuizResult
    {
        public QuizResult() 
        {
            // The list is created here because the setter is private. Sociologist adds one answer
            // per answered question.
            Answers = new List<QuizAnswer>();
        }

        /// <summary>
        /// Id in database
        /// </summary>
        [Key]
        public long IdQuizResult { get; set; }

        /// <summary>
        /// Corresponded Quiz id
        /// </summary>
        [ForeignKey("Quiz")]
        [Required]
        public long IdQuiz { get; set; }


        /// <summary>
        /// Corresponded Quiz
        /// </summary>
        public Quiz Quiz { get; set; }


        /// <summary>
        /// External respondent id
        /// </summary>
        public long IdRespondent { get; set; }


        /// <summary>
        /// Set answers on all questions
        /// </summary>
        public List<QuizAnswer> Answers { get; private set; }
    }
}
