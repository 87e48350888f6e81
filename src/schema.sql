-- QuizEngine schema: psql -f src/schema.sql
CREATE TABLE "public"."QuizQuestionType" (
    "IdQuizQuestionType" int8 PRIMARY KEY,
    "Text" text NOT NULL
);

CREATE TABLE "public"."QuizOptionType" (
    "IdQuizOptionType" int8 PRIMARY KEY,
    "Text" text NOT NULL
);

CREATE TABLE "public"."Quiz" (
    "IdQuiz" bigserial PRIMARY KEY,
    "Description" text,
    "Header" text
);

CREATE TABLE "public"."QuizQuestion" (
    "IdQuizQuestion" bigserial PRIMARY KEY,
    "IdQuiz" int8 NOT NULL REFERENCES "public"."Quiz",
    "IdQuizQuestionType" int8 NOT NULL REFERENCES "public"."QuizQuestionType",
    "Text" text,
    "Order" int4 NOT NULL
);

CREATE TABLE "public"."QuizOption" (
    "IdQuizOption" bigserial PRIMARY KEY,
    "IdQuizQuestion" int8 NOT NULL REFERENCES "public"."QuizQuestion",
    "IdQuizOptionType" int8 NOT NULL REFERENCES "public"."QuizOptionType",
    "Text" text,
    "Order" int4 NOT NULL
);

CREATE TABLE "public"."QuizResult" (
    "IdQuizResult" bigserial PRIMARY KEY,
    "IdQuiz" int8 NOT NULL REFERENCES "public"."Quiz",
    "IdRespondent" int8 NOT NULL
);

CREATE TABLE "public"."QuizAnswer" (
    "IdQuizAnswer" bigserial PRIMARY KEY,
    "IdQuizResult" int8 NOT NULL REFERENCES "public"."QuizResult",
    "IdQuizQuestion" int8 NOT NULL REFERENCES "public"."QuizQuestion",
    "AnswerBegin" timestamp NOT NULL,
    "AnswerEnd" timestamp NOT NULL
);

CREATE TABLE "public"."QuizAnswerSet" (
    "IdQuizAnswerSet" bigserial PRIMARY KEY,
    "IdQuizAnswer" int8 NOT NULL REFERENCES "public"."QuizAnswer",
    "IdQuizOption" int8 NOT NULL REFERENCES "public"."QuizOption",
    "CustomText" text
);
